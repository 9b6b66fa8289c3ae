// Stand-in for spine-unity 3.6/3.7 (namespaces Spine.Unity, Spine.Unity.Modules): the components that
// hold skeleton data and play it (SkeletonAnimation in the world, SkeletonGraphic in the UI), the
// SetColor extension, the ghost effect's switch and the inspector attributes. Plain stand-in: nothing
// is drawn (the MeshRenderer beside a SkeletonAnimation is the host's to add).
//
// The host gives a component its data through the serialized field `skeletonDataAsset`, built with
// `SkeletonDataAsset.Create(skeletonData)` (see Runtime.cs for SkeletonData.AddAnimation); a component
// without an asset plays placeholder animations of the default length. The Skeleton and
// AnimationState are built in Awake (or when first read, if that comes earlier) and are never copied
// by Instantiate: a clone builds its own from the shared asset. Update advances the state by Time.deltaTime
// (SkeletonGraphic: Time.unscaledDeltaTime when `unscaledTime` is set), times `timeScale`.
// SpineAttributeBase.Names<T>(component) lists the strings of the fields marked [SpineAnimation],
// [SpineEvent] or [SpineSkin] (also inside arrays, lists and serialized plain classes), so the host
// can give each character's data the animations and events that its fields name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData skeletonData;

        public static SkeletonDataAsset Create(SkeletonData data)
        {
            var asset = CreateInstance<SkeletonDataAsset>();
            asset.skeletonData = data;
            asset.name = data.name;
            return asset;
        }

        /// <summary>The data; an empty one (every animation a placeholder) when none was given.</summary>
        public SkeletonData GetSkeletonData(bool quiet) => skeletonData ?? (skeletonData = new SkeletonData(name));
    }

    static class SkeletonSource
    {
        internal static SkeletonData Of(SkeletonDataAsset asset) => asset != null ? asset.GetSkeletonData(true) : new SkeletonData();
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton builtSkeleton;

        public Skeleton skeleton { get { if (builtSkeleton == null) Initialize(false); return builtSkeleton; } }
        public Skeleton Skeleton => skeleton;

        /// <summary>Builds the skeleton (and, on SkeletonAnimation, the state) from the data asset.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (builtSkeleton != null && !overwrite) return;
            builtSkeleton = new Skeleton(SkeletonSource.Of(skeletonDataAsset));
        }

        protected virtual void Awake() => Initialize(false);
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        AnimationState builtState;

        public AnimationState state { get { if (builtState == null) Initialize(false); return builtState; } }
        public AnimationState AnimationState => state;

        public override void Initialize(bool overwrite)
        {
            if (builtState != null && !overwrite) return;
            base.Initialize(overwrite);
            builtState = new AnimationState(new AnimationStateData(skeleton.data));
        }

        void Update() => state.Update(Time.deltaTime * timeScale);
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        public bool unscaledTime;
        Skeleton skeleton;
        AnimationState state;

        public Skeleton Skeleton { get { if (skeleton == null) Initialize(false); return skeleton; } }
        public AnimationState AnimationState { get { if (state == null) Initialize(false); return state; } }

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            skeleton = new Skeleton(SkeletonSource.Of(skeletonDataAsset));
            state = new AnimationState(new AnimationStateData(skeleton.data));
        }

        protected virtual void Awake() => Initialize(false);

        void Update() => AnimationState.Update((unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale);
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color) { }
    }

    /// <summary>Base of the inspector attributes that name skeleton-data items in a string field.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class SpineAttributeBase : PropertyAttribute
    {
        public string dataField;

        protected SpineAttributeBase(string dataField) { this.dataField = dataField; }

        /// <summary>The non-empty strings held by the serialized fields of obj marked T, including those in arrays, lists and serialized plain classes.</summary>
        public static List<string> Names<T>(object obj) where T : SpineAttributeBase
        {
            var names = new List<string>();
            Collect<T>(obj, names, 0);
            return names;
        }

        static void Collect<T>(object obj, List<string> names, int depth) where T : SpineAttributeBase
        {
            if (obj == null || depth > 6) return;
            foreach (var f in Serialization.Fields(obj.GetType()))
            {
                var v = f.GetValue(obj);
                if (v == null || v is UnityEngine.Object) continue;
                bool marked = Attribute.IsDefined(f, typeof(T));
                var items = v is IList list && !(v is string) ? (IEnumerable)list : new[] { v };
                foreach (var item in items)
                {
                    if (item is string s) { if (marked && s.Length > 0 && !names.Contains(s)) names.Add(s); }
                    else if (item != null && !(item is UnityEngine.Object) && !item.GetType().IsPrimitive && !item.GetType().IsEnum) Collect<T>(item, names, depth + 1);
                }
            }
        }
    }

    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string dataField = "") : base(dataField) { }
    }

    public class SpineEvent : SpineAttributeBase
    {
        public SpineEvent(string dataField = "") : base(dataField) { }
    }

    public class SpineSkin : SpineAttributeBase
    {
        public SpineSkin(string dataField = "") : base(dataField) { }
    }
}

namespace Spine.Unity.Modules
{
    /// <summary>The ghost-trail effect: only its switch is kept.</summary>
    public class SkeletonGhost : MonoBehaviour
    {
        public bool ghostingEnabled = true;
    }
}
