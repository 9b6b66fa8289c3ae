/*
 * Player projectile whose trigger response depends on its flags. On enemies or bosses it explodes
 * and is returned, unless canTrigger lets it pass through. canBound bullets turn off land once,
 * using the mirrored direction. Other bullets hitting land may shake the camera, explode, leave a
 * ground effect (isHoldInLand) or be returned. Enable and disable reset the disintegration, tweens
 * and flags for reuse.
 */
using DG.Tweening;
using extension;
using UnityEngine;

public class BulletPlayer : BulletControl
{
    public bool canBound;

    public GameObject effectCollison;
    public GameObject boomb;
    public Transform posBoom;
    public bool canTrigger;
    public bool isHoldInLand;
    public float posYSpawnEffect = -0.23f;
    public bool isShake;
    public TypeClip clip;

    public BaseCharacterController characterController { get; set; }
    protected void OnEnable()
    {
        if(_2DxFX_DesintegrationFX != null)
        {
            _2DxFX_DesintegrationFX.Desintegration = 0;
        }
    }
    void OnDisable ()
    {
        transform.DOKill ();
        isGrounded = false;
        isTrigger = false;
    }

    /// <summary>
    /// Invokes callback without a null check, so callers must pass one.
    /// </summary>
    public void MoveY (int sign, UnityEngine.Events.UnityAction callback)
    {
        transform.DOMove (new Vector3 (0, distance * Mathf.Sign (sign)), timeMove)
            .SetRelative ()
            .SetEase (Ease.Linear).OnComplete (() =>
            {
                callback.Invoke ();
            });
    }

    protected override void OnTriggerEnter2D (Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer ("Enemy") || other.gameObject.layer == LayerMask.NameToLayer ("Boss"))
        {
            // isTrigger lets only the first enemy contact explode; OnDisable and Recycle clear it.
            if (!canBound && !isTrigger)
            {
                isTrigger = true;
                if (boomb == null)
                {
                    GameManager.Ins.prefabControl.explodePlayer.Spawn (transform.position);
                }
                else
                {
                    // A custom boomb spawns at the enemy's x and at the fixed height
                    // posYSpawnEffect.
                    var clone = boomb.Spawn (new Vector3 (other.transform.position.x, posYSpawnEffect));
                }
                if (canTrigger == false)
                {
                    Recycle ();
                    return;
                }
            }
        }
        if (canBound)
        {
            if (other.gameObject.CompareTag ("Land") && !isGrounded)
            {
                // isGrounded stays true until reset, so a bullet bounces off land at most once.
                isGrounded = true;
                transform.DOKill ();
                // Negating the z angle mirrors the sprite to match dirTemp, whose y was flipped
                // when the angled move started.
                transform.localRotation = Quaternion.Euler (0, transform.eulerAngles.y, -transform.eulerAngles.z);

                // With two arguments this resolves to Move(Vector2, float maxDistane), so legs
                // last timeMove and continue while within 6 units of the camera's y.
                Move (dirTemp, 6f);
            }
        }
        else
        {
            if (other.gameObject.CompareTag ("Land"))
            {
                if(isShake)
                {
                     GameManager.Ins.cameraControl.SmallShake();
                }
                if (boomb == null&& canTrigger==false&& isHoldInLand==false)
                {
                    GameManager.Ins.prefabControl.explodePlayer.Spawn (transform.position);
                }
                else if (boomb != null)
                {
                    boomb.Spawn (other.transform.position);
                }
                // Hold-in-land bullets stay where they are after spawning the ground effect, and
                // fade out only when canDestroy is set.
                if (isHoldInLand)
                {
                    if(clip!=TypeClip.None)
                    {
                        SoundManager.Ins.PlayClipSingle(clip, 1);
                    }
                    var clone = effectCollison.Spawn (new Vector3 (transform.position.x, posYSpawnEffect, 0));
                    var effectSkill = clone.GetComponent<EffectSkill> ();
                    if (effectSkill != null)
                    {
                        effectSkill.Play ();
                    }
                    if(canDestroy)
                    {
                        StartCoroutine(EffectFadeDestroy());
                    }
                    
                }

                else if (canTrigger == false&&isHoldInLand == false)
                {
                    if (posBoom != null && boomb != null)
                    {
                        boomb.Spawn(posBoom.position);
                    }
                    Recycle ();
                }
                else
                {
                    if(canDestroy==true&& canTrigger)
                    { 
                        if (posBoom != null && boomb != null)
                        {
                            boomb.Spawn (posBoom.position);
                        }
                        Recycle ();
                    }
                }
            }
        }
    }
}
