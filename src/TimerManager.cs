using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimerManager : SlowMotion
{
    bool isActive = false;
    Action onEnd;

    public float slowdownFactor = 0.05f;
    public float slowdownLength = 2f;
    public float timeScale = 1f;
    private void Update()
    {
        if (isActive)
        {
            // Raises timeScale toward 1 in real time. E.g. from 0.05 with slowdownLength 2, it
            // takes about 1.9 s.
            Time.timeScale += (1f / slowdownLength) * Time.unscaledDeltaTime;
            Time.timeScale = Mathf.Clamp(Time.timeScale, 0f, 1f);
            // Back to normal: the ramp ends, so a later pause (timeScale 0) is left alone.
            if (Time.timeScale >= 1f)
            {
                isActive = false;
                Action callback = onEnd;
                onEnd = null;
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }

    /// <summary>
    /// Time drops to slowdownFactor and Update ramps it back over duration seconds.
    /// </summary>
    public override void DoSlowmotion(float duration, Action callback = null)
    {
        slowdownLength = duration;
        onEnd = callback;
        Time.timeScale = slowdownFactor;
        isActive = true;
    }
    private void OnDestroy()
    {
        Time.timeScale = timeScale;
        // Keeps fixedDeltaTime proportional to timeScale, e.g. 1 gives 0.02.
        Time.fixedDeltaTime = timeScale * 0.02f;
    }
}
