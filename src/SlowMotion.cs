using System;
using UnityEngine;

/// <summary>
/// The slow-motion effect that GameManager.timerManager holds; the scene's one is TimerManager.
/// </summary>
public abstract class SlowMotion : MonoBehaviour
{
    /// <summary>
    /// Slows time at once, brings it back to normal over duration unscaled seconds, then calls
    /// callback.
    /// </summary>
    public abstract void DoSlowmotion(float duration, Action callback = null);
}
