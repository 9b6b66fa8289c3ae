/*
 * Enemy projectile built on the base movement. It recycles when it hits the player. When it hits
 * land it stops any curve movement, freezes its rigidbody, and blinks before recycling. Its
 * Recycle override can spawn a damage effect that inherits this bullet's character controller, and
 * can shake the camera. It also restores alpha and the non-kinematic state before calling the
 * base. The collider that is disabled on landing is turned back on in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using extension;
using UnityEngine;

public class BulletEnemy : BulletControl
{
    public bool usingEffect;

    [ConditionalHide ("usingEffect", true)]
    public GameObject effect;
    public TypeClip typeClip;
    public bool isShake;
    private SpriteRenderer spriteRendererTemp;
    /// <summary>
    /// Each of these getters looks up its component on first use and keeps the result, instead of
    /// calling GetComponent on every access.
    /// </summary>
    private SpriteRenderer spriteRenderer
    {
        get
        {
            if (spriteRendererTemp == null)
            {
                spriteRendererTemp = GetComponent<SpriteRenderer> ();
            }
            return spriteRendererTemp;
        }
    }

    private Rigidbody2D ribTemp;

    private Rigidbody2D rib
    {
        get
        {
            if (ribTemp == null)
            {
                ribTemp = GetComponent<Rigidbody2D> ();
            }
            return ribTemp;
        }
    }

    private Collider2D boxTemp;
    private Collider2D box
    {
        get
        {
            if (boxTemp == null)
            {
                boxTemp = GetComponent<Collider2D> ();
            }
            return boxTemp;
        }
    }
    void OnDisable ()
    {
        box.enabled = true;
    }
    protected override void OnTriggerEnter2D (Collider2D other)
    {
        // Layer 20 contacts bypass the Recycle override, so no effect, shake, colour or rigidbody
        // reset and no base tween kill happen.
        if (other.gameObject.layer == 20)
        {
            gameObject.Recycle ();
            return;
        }
        if (other.gameObject.tag == "Player")
        {
            SoundManager.Ins.PlayClipSingle (typeClip, 1);
            Recycle ();
        }
        else if (other.gameObject.tag == "Land")
        {
            SoundManager.Ins.PlayClipSingle (typeClip, 1);
            var movement = GetComponent<MovementCurve> ();
            if (movement != null)
            {
                movement.StopMove ();
            }
            if (rib != null)
            {
                // Disabling the collider stops further trigger calls while the landed bullet
                // waits.
                box.enabled = false;
                rib.velocity = Vector2.zero;
                rib.isKinematic = true;
            }

            if (spriteRenderer != null)
            {
                StartCoroutine (AnimateRecycle ());
            }
            else if (canDestroy == true)
            {
                Recycle ();
            }

        }
    }

    /// <summary>
    /// Waits 2 s, then blinks three times, 0.1 s transparent and 0.1 s opaque each time. The bullet
    /// is recycled 2.6 s after landing.
    /// </summary>
    IEnumerator AnimateRecycle ()
    {
        yield return new WaitForSeconds (2f);
        for (int i = 0; i < 3; i++)
        {
            spriteRenderer.ChangeColor (new Color (1, 1, 1, 0));
            yield return new WaitForSeconds (0.1f);
            spriteRenderer.ChangeColor (new Color (1, 1, 1, 1));
            yield return new WaitForSeconds (0.1f);

        }
        Recycle ();
    }

    public void Move (int sign)
    {
        transform.DOMove (new Vector3 (distance * Mathf.Sign (sign), 0), timeMove)
            .SetRelative ()
            .SetEase (Ease.Linear).OnComplete (() =>
            {
                // Keeps stepping distance units along x while the bullet is within 10 units of the
                // camera's x.
                if (Mathf.Abs (transform.position.x - GameManager.Ins.cameraControl.mainCamera.transform.position.x) <= 10 - 0)
                {
                    Move (sign);
                }
                else
                {
                    Recycle ();
                }
            });
    }
    public void Move (int sign, Vector2 dir)
    {
        // The duration is dir.magnitude / timeMove, so timeMove acts as a speed here: dir (3,4)
        // with timeMove 5 gives 1 s per 5-unit leg.
        transform.DOMove (new Vector3 (sign * dir.x, dir.y), dir.magnitude / timeMove)
            .SetRelative ()
            .SetEase (Ease.Linear).OnComplete (() =>
            {
                if (Mathf.Abs (transform.position.y - GameManager.Ins.cameraControl.mainCamera.transform.position.y) <= 6)
                {
                    Move (sign, dir);
                }
                else
                {
                    Recycle ();
                }
            });
    }
    protected override void Recycle ()
    {
        if (usingEffect)
        {
            var clone = effect.Spawn (transform.position);
            var control = clone.GetComponent<DamageController> ();
            if (control != null)
            {
                // Credits the spawned effect's damage to this bullet's controller owner, so the
                // bullet needs a DamageController whenever the effect has one.
                control.characterController = GetComponent<DamageController> ().characterController;
            }
        }
        if (isShake)
        {
            GameManager.Ins.cameraControl.SmallShake ();
        }
        if (spriteRenderer != null)
        {
            spriteRenderer.ChangeColor (new Color (1, 1, 1, 1));
        }
        if (rib != null)
        {
            rib.isKinematic = false;
        }
        base.Recycle ();
    }
}
