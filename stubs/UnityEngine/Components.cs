// Stand-in for the Unity engine (UnityEngine): the renderer-side and audio components and assets.
// Art is a blank placeholder that keeps what is set (sprites, materials, shaders, particles,
// cameras); so are audio clips and sources: there is no audio device, so nothing sounds.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// A plain field that keeps what is set, not derived from the screen or viewport as Unity's
        /// Camera.aspect is.
        /// </summary>
        public float aspect = 16f / 9f;
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                // Only the GameObject's active state is checked, not whether the Camera component
                // is enabled, unlike Unity, which gives the first enabled camera tagged
                // MainCamera.
                foreach (var g in Engine.AllLive())
                    if (g.activeInHierarchy && g.CompareTag("MainCamera")) { var c = g.GetComponent<Camera>(); if (c != null) return c; }
                return null;
            }
        }
    }

    public class Sprite : Object { }
    public class Shader : Object
    {
        /// <summary>
        /// Always a new Shader carrying the given name, even for a name no shader has, unlike
        /// Unity, which returns null then.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        [SerializeField] Color m_color = Color.white;
        [SerializeField] Shader m_shader;
        public Material(Shader shader) { m_shader = shader; }
        public Material(Material source) { m_color = source.m_color; m_shader = source.m_shader; name = source.name; }
        public Color color { get { return m_color; } set { m_color = value; } }
        public Shader shader { get { return m_shader; } set { m_shader = value; } }
        /// <summary>
        /// Ignores its arguments, so nothing changes, unlike Unity, which sets the named shader
        /// property (and so color for the main colour property).
        /// </summary>
        public void SetColor(string name, Color value) { }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] string m_SortingLayerName = "Default";
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material material
        {
            // Hands back the stored material itself (making one with no shader when the renderer
            // has none), unlike Unity, where the first read swaps in a copy of the shared material
            // for this renderer alone.
            get { if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) }; return m_Materials[0]; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 1f;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] bool m_EmissionEnabled = true;
        bool playing;

        void OnEnable() { if (m_PlayOnAwake) playing = true; }
        void OnDisable() { playing = false; }
        public void Play() => playing = true;
        public void Play(bool withChildren) { playing = true; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = true; }
        public void Stop() => playing = false;
        public void Stop(bool withChildren) { playing = false; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => Stop(withChildren);
        public void Pause() => playing = false;
        public void Clear() { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
        }
    }

    public class AudioClip : Object { }

    /// <summary>Keeps its clip, volume, mute, loop and playing state.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop or Pause, even for a clip that does not loop, unlike
        /// Unity, where it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // ------------------------------------------------------------------ inspector attributes

    public abstract class PropertyAttribute : System.Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : System.Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : System.Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : System.Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : System.Attribute { public RequireComponent(Type requiredComponent) { } }
}
