/*
 * Wraps the ProCamera2D camera on mainCamera and its extensions: lazily cached getters fetch each
 * component on first use, and the public methods drive following, targets, zoom, transitions,
 * shakes, offset and boundaries. Shakes are ranked small, big and huge through typeShake and
 * isShaking, which the shake's completion callback resets, so a weaker request does not cut off a
 * stronger one. Offset and boundary changes are per-frame lerps run as coroutines on this
 * component. The first read of the transitions getter also copies the enter and exit durations
 * into timeEnter and timeExit.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using extension;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CameraControl : MonoBehaviour
{
    private enum TypeShake { small, big, huge }
    public Camera mainCamera;
    private ProCamera2D proCameraTemp;
    /// <summary>
    /// Fetched from mainCamera on first read and cached, so mainCamera must be assigned before any
    /// camera method runs.
    /// </summary>
    public ProCamera2D proCamera
    {
        get
        {
            if (proCameraTemp == null)
            {
                proCameraTemp = mainCamera.GetComponent<ProCamera2D>();
            }
            return proCameraTemp;
        }
    }
    private ProCamera2DNumericBoundaries proCameraBoundTemp;
    private ProCamera2DNumericBoundaries proCameraBound
    {
        get
        {
            if (proCameraBoundTemp == null)
            {
                proCameraBoundTemp = mainCamera.GetComponent<ProCamera2DNumericBoundaries>();
            }
            return proCameraBoundTemp;
        }
    }
    private ProCamera2DTransitionsFX proCamera2DTransitionsTemp;
    private ProCamera2DTransitionsFX proCamera2DTransitions
    {
        get
        {
            if (proCamera2DTransitionsTemp == null)
            {
                proCamera2DTransitionsTemp = mainCamera.GetComponent<ProCamera2DTransitionsFX>();
                // Only this first read fills timeEnter and timeExit, so both properties read 0
                // until a transition method has been called.
                timeEnter = proCamera2DTransitionsTemp.DurationEnter;
                timeExit = proCamera2DTransitionsTemp.DurationExit;
            }
            return proCamera2DTransitionsTemp;
        }
    }
    private BasicBlit basicBlittemp;
    public BasicBlit basicBlit
    {
        get {
            if (basicBlittemp == null)
            {
                basicBlittemp = mainCamera.GetComponent<BasicBlit>();
            }
            return basicBlittemp;
        }
    }
    public float timeEnter { get; set; }
    public float timeExit { get; set; }
    public float top
    {
        get
        {
            return proCameraBound.TopBoundary;
        }
    }
    public float left
    {
        get
        {
            return proCameraBound.LeftBoundary;
        }
    }
    public float right
    {
        get
        {
            return proCameraBound.RightBoundary;
        }
    }
    public float bot
    {
        get
        {
            return proCameraBound.BottomBoundary;
        }
    }
    public float boundBot { get; set; }
    /// <summary>
    /// True while a MoveOffset coroutine runs; StartMoveOffset drops a request made during that
    /// time rather than queueing it.
    /// </summary>
    bool isMoved;
    public void StartMoveOffset(float v_start, float v_end, float duration)
    {
        if(!isMoved)
        {
            isMoved = true;
            StartCoroutine(MoveOffset(v_start,v_end, duration));
        }
    }

    /// <summary>
    /// Lerps the horizontal OverallOffset from v_start to v_end over duration seconds, one step per
    /// frame. The fraction stays below 1 inside the loop, so the final assignment lands exactly on
    /// v_end. For example, 0 to 2 over 1 second gives 1 at half a second. The vertical offset is
    /// forced to 0, and a duration of 0 skips the loop and jumps straight to v_end.
    /// </summary>
    private IEnumerator MoveOffset(float v_start, float v_end, float duration)
    {
        var elapsed = 0f;
        while (elapsed < duration)
        {
            proCamera.OverallOffset = new Vector2(Mathf.Lerp(v_start, v_end, elapsed / duration), 0);
            elapsed += Time.deltaTime;
            yield return null;
        }
        proCamera.OverallOffset = new Vector2(v_end, 0);
        isMoved = false;
    }

    ProCamera2DSpeedBasedZoom proCamera2DSpeedBasedZoom;
    /// <summary>
    /// Enables or disables speed-based zoom; the component is looked up on the first call and
    /// cached.
    /// </summary>
    public void SetZoom(bool isZoom = true)
    {
        if(proCamera2DSpeedBasedZoom == null)
        {
            proCamera2DSpeedBasedZoom = mainCamera.GetComponent<ProCamera2DSpeedBasedZoom>();
        }
        proCamera2DSpeedBasedZoom.enabled = isZoom;
    }

    private ProCamera2DShake proCamera2DShakeTemp;
    private ProCamera2DShake proCamera2DShake
    {
        get
        {
            if (proCamera2DShakeTemp == null)
            {
                proCamera2DShakeTemp = proCamera.GetComponent<ProCamera2DShake>();
            }
            return proCamera2DShakeTemp;
        }
    }

    private bool isShaking;
    /// <summary>
    /// Ranks the current shake and drops back to small when a shake completes, so for a small shake
    /// only isShaking tells whether it is still running.
    /// </summary>
    private TypeShake typeShake;

    /// <summary>
    /// A small shake never interrupts a shake in progress.
    /// </summary>
    public void SmallShake()
    {
        if(typeShake == TypeShake.big || typeShake == TypeShake.huge || isShaking) { return; }
        Shake(0);
    }

    /// <summary>
    /// Ignored while a huge shake runs; a running small shake is stopped before the big preset
    /// starts.
    /// </summary>
    public void BigShake()
    {
        if(typeShake == TypeShake.huge && isShaking) { return; }
        if (typeShake == TypeShake.small && isShaking)
        {
            proCamera2DShake.StopShaking();
        }
        Shake(1);
    }

    /// <summary>
    /// Always plays; a running small or big shake is stopped first, while a running huge one is
    /// not.
    /// </summary>
    public void HugeShake()
    {
        if (typeShake == TypeShake.small && isShaking)
        {
            proCamera2DShake.StopShaking();
        }
        if (typeShake == TypeShake.big && isShaking)
        {
            proCamera2DShake.StopShaking();
        }
        Shake(2);
    }

    private void Shake(int index)
    {
        // The index must match both the TypeShake order (small 0, big 1, huge 2) and the shake
        // preset order.
        typeShake = (TypeShake)index;
        isShaking = true;
        ProCamera2DShake.Instance.ShakeUsingPreset(index);
        // The callback is replaced on every call, so only the latest shake's completion clears
        // isShaking and resets the rank to small.
        ProCamera2DShake.Instance.OnShakeCompleted = () =>
        {
            isShaking = false;
            typeShake = TypeShake.small;
        };
    }

    /// <summary>
    /// Plays the enter transition and then follows the target on both axes; TransitionExit reverses
    /// the order by stopping following before the exit transition.
    /// </summary>
    public void TransitionEnter()
    {
        proCamera2DTransitions.TransitionEnter();
        CameraFollow(true, true);
    }

    /// <summary>
    /// Zooms by value, positive when isOut and negated otherwise, over time seconds. callback runs
    /// after time2 seconds, a delay independent of the zoom length, and must not be null.
    /// </summary>
    public void Zoom(float value, bool isOut, float time, float time2,UnityAction callback)
    {
        if (isOut)
        {
            ProCamera2D.Instance.Zoom(value,time, EaseType.EaseInOut);
        }
        else
        {
            ProCamera2D.Instance.Zoom(-value, time, EaseType.EaseInOut);
        }
        this.StartDelayMethod(time2, () => {
            callback.Invoke();
        });
    }

    /// <summary>
    /// Zooms by one unit over time seconds; only zooming out schedules GameManager's state to
    /// switch to playing once that time has passed.
    /// </summary>
    public void Zoom(bool isOut,float time  = 1)
    {
        if (isOut)
        {
            ProCamera2D.Instance.Zoom(1, time, EaseType.EaseInOut);
            this.StartDelayMethod(time, () =>
            {
                GameManager.Ins.gameState = GameState.playing;
            });
        }
        else
        {
            ProCamera2D.Instance.Zoom(-1, time, EaseType.EaseInOut);
        }
    }

    public void CameraFollow(bool x = false, bool y = false)
    {
        proCamera.FollowHorizontal = x;
        proCamera.FollowVertical = y;
    }

    public void TransitionExit(UnityAction callback = null)
    {
        CameraFollow(false, false);
        proCamera2DTransitions.TransitionExit();
        if(callback != null)
        {
            // Runs right after TransitionExit returns, not when the transition finishes.
            callback();
        }
    }

    /// <summary>
    /// Clears every target and resets movement before adding the new one, so the camera then tracks
    /// only this target.
    /// </summary>
    public void SetTarget(Transform target)
    {
        proCamera.RemoveAllCameraTargets();
        proCamera.ResetMovement();
        proCamera.AddCameraTarget(target);
    }

    public void SetBound(float top , float right, float bot, float left)
    {

    }

    /// <summary>
    /// Animates one numeric boundary, the left when isLeft and the right otherwise, from v_start to
    /// v_end over duration seconds with a per-frame lerp, ending exactly on v_end. Callers must
    /// start it with StartCoroutine.
    /// </summary>
    public IEnumerator ChangeSpeed(bool isLeft, float v_start,float v_end, float duration)
    {
        var elapsed = 0f;
        while (elapsed < duration)
        {
            if (isLeft)
            {
                proCameraBound.LeftBoundary = Mathf.Lerp(v_start, v_end, elapsed / duration);
            }
            else
            {
                proCameraBound.RightBoundary = Mathf.Lerp(v_start, v_end, elapsed / duration);
            }
            elapsed += Time.deltaTime;
            yield return null;
        }
        if (isLeft)
        {
            proCameraBound.LeftBoundary = v_end;
        }
        else
        {
            proCameraBound.RightBoundary = v_end;
        }
    }

    /// <summary>
    /// Enables both boundaries; the right one slides from its current value to right over 1 second,
    /// while the left one is set to left directly.
    /// </summary>
    public void SetBound(float right, float left)
    {
        proCameraBound.UseLeftBoundary = true;
        proCameraBound.LeftBoundary = left;
        proCameraBound.LeftBoundary.ChangeSpeed(proCameraBound.LeftBoundary, left, 1);
        proCameraBound.UseRightBoundary = true;
        StartCoroutine(ChangeSpeed(false, proCameraBound.RightBoundary, right, 1));
    }

    /// <summary>
    /// Enables the right boundary; the coroutine animates it from its previous value to right over
    /// 3 seconds and ends on right.
    /// </summary>
    public void SetBoundRight(float right)
    {
        proCameraBound.UseRightBoundary = true;
        StartCoroutine(ChangeSpeed(false, proCameraBound.RightBoundary, right, 3));
        proCameraBound.RightBoundary = right;
    }

    /// <summary>
    /// Enables the left boundary and sets it at once, with no animation.
    /// </summary>
    public void SetBoundLeft(float left)
    {
        proCameraBound.UseLeftBoundary = true;
        proCameraBound.LeftBoundary = left;
    }
}
