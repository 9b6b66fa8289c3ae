// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera and the extensions the
// game uses (NumericBoundaries, Shake, TransitionsFX, SpeedBasedZoom). Plain: they keep what is set.
// The camera follows its targets in LateUpdate with no smoothing (the average of the targets'
// positions plus their offsets, plus OverallOffset, on the axes FollowHorizontal/FollowVertical
// allow), its view kept inside the switched-on numeric boundaries of its GameObject; Zoom changes
// the Camera's orthographic size linearly over the duration. A shake draws nothing and calls
// OnShakeCompleted when its time is up. The Instance statics are set in Awake and cleared on
// Engine.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum EaseType { EaseInOut = 0, EaseOut = 1, EaseIn = 2, Linear = 3 }

    [Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class BasePC2D : MonoBehaviour { }

    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance { get; private set; }
        static ProCamera2D() { Engine.Resetting += () => Instance = null; }

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
        public bool FollowHorizontal = true;
        public bool FollowVertical = true;
        public Vector2 OverallOffset;

        float zoomFrom, zoomTo, zoomTime, zoomDuration = -1f;

        void Awake() { Instance = this; }

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            CameraTargets.Add(target);
            return target;
        }

        public CameraTarget GetCameraTarget(Transform targetTransform) => CameraTargets.Find(t => t.TargetTransform == targetTransform);

        public void RemoveAllCameraTargets(float duration = 0f) => CameraTargets.Clear();

        /// <summary>Follow has no smoothing to reset.</summary>
        public void ResetMovement() { }

        /// <summary>A positive amount zooms out (a larger orthographic size).</summary>
        public void Zoom(float zoomAmount, float duration = 1f, EaseType easeType = EaseType.EaseInOut)
        {
            var cam = GetComponent<Camera>();
            if (cam == null) return;
            zoomFrom = cam.orthographicSize;
            zoomTo = zoomDuration >= 0 ? zoomTo + zoomAmount : zoomFrom + zoomAmount;
            zoomTime = 0;
            zoomDuration = Mathf.Max(0, duration);
            if (zoomDuration == 0) { cam.orthographicSize = zoomTo; zoomDuration = -1; }
        }

        void LateUpdate()
        {
            var cam = GetComponent<Camera>();
            if (cam != null && zoomDuration >= 0)
            {
                zoomTime += Time.deltaTime;
                cam.orthographicSize = Mathf.Lerp(zoomFrom, zoomTo, zoomTime / zoomDuration);
                if (zoomTime >= zoomDuration) zoomDuration = -1;
            }

            float sumX = 0, sumY = 0, weightX = 0, weightY = 0;
            foreach (var t in CameraTargets)
            {
                if (t.TargetTransform == null) continue;
                var p = t.TargetTransform.position;
                sumX += (p.x + t.TargetOffset.x) * t.TargetInfluenceH; weightX += t.TargetInfluenceH;
                sumY += (p.y + t.TargetOffset.y) * t.TargetInfluenceV; weightY += t.TargetInfluenceV;
            }
            var pos = transform.position;
            if (FollowHorizontal && weightX > 0) pos.x = sumX / weightX + OverallOffset.x;
            if (FollowVertical && weightY > 0) pos.y = sumY / weightY + OverallOffset.y;

            var bounds = GetComponent<ProCamera2DNumericBoundaries>();
            if (bounds != null && bounds.enabled)
            {
                float halfH = cam != null ? cam.orthographicSize : 0, halfW = cam != null ? halfH * cam.aspect : 0;
                pos.x = Bound(pos.x, bounds.UseLeftBoundary, bounds.LeftBoundary + halfW, bounds.UseRightBoundary, bounds.RightBoundary - halfW);
                pos.y = Bound(pos.y, bounds.UseBottomBoundary, bounds.BottomBoundary + halfH, bounds.UseTopBoundary, bounds.TopBoundary - halfH);
            }
            transform.position = pos;
        }

        /// <summary>Keeps v within [min, max] for the limits in use; a span narrower than the view centres it.</summary>
        static float Bound(float v, bool useMin, float min, bool useMax, float max)
        {
            if (useMin && useMax && min > max) return (min + max) / 2;
            if (useMin && v < min) v = min;
            if (useMax && v > max) v = max;
            return v;
        }
    }

    public class ProCamera2DNumericBoundaries : BasePC2D
    {
        public bool UseTopBoundary, UseBottomBoundary, UseLeftBoundary, UseRightBoundary;
        public float TopBoundary = 10f, BottomBoundary = -10f, LeftBoundary = -10f, RightBoundary = 10f;
    }

    public class ProCamera2DShake : BasePC2D
    {
        public static ProCamera2DShake Instance { get; private set; }
        static ProCamera2DShake() { Engine.Resetting += () => Instance = null; }

        public Action OnShakeCompleted;
        /// <summary>How long every preset shakes, in seconds.</summary>
        public float ShakeDuration = 0.5f;

        float remaining = -1f;
        bool unscaled;

        void Awake() { Instance = this; }

        public void ShakeUsingPreset(int presetIndex, bool ignoreTimeScale = false)
        {
            remaining = ShakeDuration;
            unscaled = ignoreTimeScale;
        }

        public void StopShaking() { remaining = -1f; }

        void Update()
        {
            if (remaining < 0) return;
            remaining -= unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (remaining > 0) return;
            remaining = -1f;
            OnShakeCompleted?.Invoke();
        }
    }

    public class ProCamera2DTransitionsFX : BasePC2D
    {
        public float DurationEnter = 0.5f;
        public float DurationExit = 0.5f;

        public void TransitionEnter() { }
        public void TransitionExit() { }
    }

    public class ProCamera2DSpeedBasedZoom : BasePC2D { }
}
