/*
 * Moves pooled bullets with DOTween. Most moves are relative legs that start the next leg from
 * their own OnComplete while the bullet stays within a limit of the main camera, and otherwise
 * call Recycle. Recycle kills the transform's tweens before returning the object, so a pending
 * completion cannot start another leg. It also clears the grounded and trigger flags that
 * subclasses set on collisions. The angle-based moves keep a y-mirrored direction in dirTemp for
 * subclasses that bounce.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using extension;
using UnityEngine;

public class BulletControl : MonoBehaviour
{
    protected float angle;
    protected Vector2 dirTemp;
    protected bool isGrounded, isTrigger;
    public bool canDestroy;
    public _2dxFX_DesintegrationFX _2DxFX_DesintegrationFX;
    public float timeMove = 1;
    public Ease moveType = Ease.Linear;
    public float distance = 3;

    [ConditionalHide ("canDestroy", true)] public float timeDestroy = 2;

    /// <summary>
    /// Waits timeDestroy seconds, then raises Desintegration from 0 in steps of 0.1 spaced 0.03 s
    /// apart, about 0.3 s in all, before recycling. Without the effect component it recycles right
    /// after the wait.
    /// </summary>
    protected IEnumerator EffectFadeDestroy ()
    {
        yield return new WaitForSeconds (timeDestroy);
        if (_2DxFX_DesintegrationFX != null)
        {
            _2DxFX_DesintegrationFX.Desintegration = 0;
            for (var i = 0f; i < 1; i += 0.1f)
            {
                _2DxFX_DesintegrationFX.Desintegration = i;
                yield return new WaitForSeconds (0.03f);
            }
        }
        Recycle ();
    }

    protected virtual void OnTriggerEnter2D (Collider2D other)
    {
        if (other.gameObject.CompareTag ("Land"))
        {
            Recycle ();
        }
    }

    /// <summary>
    /// Unlike the other overloads this tween is absolute: dir is the world position to reach, and
    /// the bullet is recycled on arrival with no camera check.
    /// </summary>
    public void Move (Vector2 dir)
    {
        transform.DOMove (dir, timeMove).SetEase (moveType).OnComplete (() => { Recycle (); });
    }

    public void Move (Vector2 dir, float time, float maxDistane = 6)
    {
        transform.DOMove (dir, time).SetRelative ().SetEase (moveType).OnComplete (() =>
    {
        // Example: dir (0,-2) with maxDistane 6 keeps adding 2-unit downward legs until a leg ends
        // more than 6 units above or below the camera's y.
        if (Mathf.Abs (transform.position.y - GameManager.Ins.cameraControl.mainCamera.transform.position.y) <= maxDistane)
        {
            Move (dir, time, maxDistane);
        }
        else
        {
            Recycle ();
        }

    });
    }

    /// <summary>
    /// Like the overload above, with legs of timeMove seconds.
    /// </summary>
    public void Move (Vector2 dir, float maxDistane = 6)
    {
        transform.DOMove (dir, timeMove).SetRelative ().SetEase (moveType).OnComplete (() =>
    {
        if (Mathf.Abs (transform.position.y - GameManager.Ins.cameraControl.mainCamera.transform.position.y) <= maxDistane)
        {
            Move (dir, maxDistane);
        }
        else
        {
            Recycle ();
        }

    });
    }

    /// <summary>
    /// Makes one horizontal leg of maxDistane units, then starts the fade-destroy coroutine whether
    /// or not canDestroy is set. Mathf.Sign(0) is 1, so a zero sign moves right.
    /// </summary>
    public void MoveX2 (int sign, float maxDistane = 6)
    {
        transform.DOMove (new Vector3 (maxDistane * Mathf.Sign (sign), 0), timeMove)
            .SetRelative ()
            .SetEase (moveType).OnComplete (() => { StartCoroutine (EffectFadeDestroy ()); });
    }

    /// <summary>
    /// Makes one vertical leg only and does not recycle, so the callback or the caller decides what
    /// follows.
    /// </summary>
    public void MoveY (int sign, float maxDistane = 6, UnityEngine.Events.UnityAction callback = null)
    {
        transform.DOMove (new Vector3 (0, maxDistane * Mathf.Sign (sign), 0), timeMove)
            .SetRelative ()
            .SetEase (moveType).OnComplete (() =>
            {
                if (callback != null) callback.Invoke ();
            });
    }

    /// <summary>
    /// Each leg is the distance field long, and maxDistane is the horizontal camera limit. With
    /// distance 3 and maxDistane 6, the bullet steps 3 units at a time until a leg ends more than 6
    /// units left or right of the camera.
    /// </summary>
    public void MoveX (int sign, float maxDistane = 6)
    {
        transform.DOMove (new Vector3 (distance * Mathf.Sign (sign), 0), timeMove)
            .SetRelative ()
            .SetEase (moveType).OnComplete (() =>
            {
                if (Mathf.Abs (transform.position.x - GameManager.Ins.cameraControl.mainCamera.transform.position.x) <= maxDistane)
                {
                    MoveX (sign, maxDistane);
                }
                else
                {
                    Recycle ();
                }

            });
    }

    public virtual void Move (int sign, float angle)
    {
        var dir = angle.AngleToVector ();
        this.angle = angle;
        // Stores the direction with y mirrored, which bouncing subclasses use to continue after
        // hitting land.
        dirTemp = new Vector3 (sign * dir.x, -dir.y);
        transform.DOMove (new Vector3 (sign * dir.x, dir.y), timeMove)
            .SetRelative ()
            .SetEase (moveType).OnComplete (() =>
            {
                if (Mathf.Abs (transform.position.y - GameManager.Ins.cameraControl.mainCamera.transform.position.y) <= 6)
                {
                    Move (sign, angle);
                }
                else
                {
                    Recycle ();
                }
            });
    }

    public virtual void Move (int sign, float angle, float timeMove1, bool usingTime)
    {
        var dir = angle.AngleToVector ();
        this.angle = angle;
        dirTemp = new Vector3 (sign * dir.x, -dir.y);
        // Overwrites the field, not a local. The repeated legs, which call Move(sign, angle), and
        // any later move keep this duration.
        timeMove = usingTime ? timeMove1 : timeMove;
        transform.DOMove (new Vector3 (sign * dir.x, dir.y), timeMove)
            .SetRelative ()
            .SetEase (moveType).OnComplete (() =>
            {
                if (Mathf.Abs (transform.position.y - GameManager.Ins.cameraControl.mainCamera.transform.position.y) <= 6)
                {
                    Move (sign, angle);
                }
                else
                {
                    Recycle ();
                }
            });
    }

    public virtual void Move (int sign, float angle, float distance, UnityEngine.Events.UnityAction callback = null)
    {
        var dir = angle.AngleToVector ();
        this.angle = angle;
        dirTemp = new Vector3 (sign * dir.x, -dir.y);
        // The distance parameter hides the field and scales a single leg; nothing checks the
        // camera or recycles afterwards.
        transform.DOMove (new Vector3 (sign * dir.x, dir.y) * distance, timeMove)
            .SetRelative ()
            .SetEase (moveType).
            OnComplete (() =>
        {
            if (callback != null) callback.Invoke ();
        });
    }

    protected virtual void Recycle ()
    {
        if (_2DxFX_DesintegrationFX != null)
        {
            _2DxFX_DesintegrationFX.Desintegration = 0;
        }
        transform.DOKill ();
        isGrounded = false;
        gameObject.Recycle ();
        isTrigger = false;
    }
}
