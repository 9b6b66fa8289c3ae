/*
 * Drives a melee enemy whose attack is a dash. When the aniAtt wind-up ends, it turns on its hit
 * trigger and slides offsetMoveAtk in timeMoveAtk seconds while looping aniAtk2, then plays
 * aniAtk3. When aniAtk3 ends, the trigger and ghost trail turn off and the cooldown restarts.
 * TakeDamage answers each hit on a living enemy with a coin flip between a dodge animation and the
 * inherited damage coroutine. The SkeletonGhost trail is switched on by Attack, and switched off
 * at the end of each move, after hit reactions and on disable.
 */
using DG.Tweening;
using Spine;
using Spine.Unity.Modules;
using UnityEngine;
using Spine.Unity;

public class Enemy5 : EnemyCloseFight
{
    [SpineAnimation]
    public string aniAtk2;

    [SpineAnimation]
    public string aniAtk3;

    [SpineAnimation]
    public string aniSkill;

    /// <summary>
    /// The dash moves offsetMoveAtk units along x over timeMoveAtk seconds, relative to the current
    /// position.
    /// </summary>
    public float timeMoveAtk;

    public float offsetMoveAtk;

    public SkeletonGhost skeletonGhost;
    protected override void State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniAtt))
        {
            if (!isDead)
            {
                triggerAtt[0].SetActive(value: true);
                if (!isDead)
                {
                    SetAnimation(aniAtk2, loop: true);
                }
                SoundManager.Ins.PlayClipSingle(TypeClip.enemy5);
                // With no turn about Y the dash goes toward negative x, otherwise toward positive
                // x; aniAtk3 follows once the tween completes.
                if (transform.localRotation.y == 0f)
                {
                    transform.DOMoveX(0f - offsetMoveAtk, timeMoveAtk).SetRelative().OnComplete(delegate
                    {
                        if (!isDead)
                        {
                            SetAnimation(aniAtk3);
                        }
                    });
                }
                else
                {
                    transform.DOMoveX(offsetMoveAtk, timeMoveAtk).SetRelative().OnComplete(delegate
                    {
                        if (!isDead)
                        {
                            SetAnimation(aniAtk3);
                        }
                    });
                }
            }
        }
        else if (trackEntry.Animation.name.Equals(aniAtk3))
        {
            if (!isDead)
            {
                // The trigger stays live from the end of aniAtt through the whole dash until
                // aniAtk3 ends.
                triggerAtt[0].SetActive(value: false);
                skeletonGhost.ghostingEnabled = false;
                timerAttack = Time.time;
                if (!isDead)
                {
                    SetAnimation(aniNormal, loop: true);
                }
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill))
        {
            if (!isDead)
            {
                skeletonGhost.ghostingEnabled = false;
                // The dodge ends like an attack and restarts the attack cooldown.
                timerAttack = Time.time;
                if (!isDead)
                {
                    SetAnimation(aniNormal, loop: true);
                }
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniUp))
        {
            if (!isDead)
            {
                SetAnimation(aniNormal, loop: true);
            }
        }
        else if (trackEntry.Animation.name.Equals(aniHit))
        {
            for (int i = 0; i < triggerAtt.Length; i++)
            {
                if (triggerAtt[i] != null)
                {
                    triggerAtt[i].SetActive(value: false);
                }
                timerAttack = Time.time;
            }
            skeletonGhost.ghostingEnabled = false;
            isHiting = false;
            isAttacking = false;
            cantMove = false;
            notTakeHit = false;
            if (!isDead)
            {
                SetAnimation(aniNormal, loop: true);
            }
        }
    }

    /// <summary>
    /// Each hit on a living enemy has a 50% chance (Random.value above 0.5) to be dodged with
    /// aniSkill instead of running OnTakeDamage. A dodged non-skill hit still counts toward the
    /// combo, and isAttacking stays set until aniSkill completes.
    /// </summary>
    public override void TakeDamage(DamageAttack damageValue)
    {
        if (!isDead)
        {
            if (Random.value > 0.5f)
            {
                if (!damageValue.isSkill)
                {
                    GameManager.Ins.uiGamePlay.UpdateComboHit();
                }
                isAttacking = true;
                SetAnimation(aniSkill);
            }
            else
            {
                base.StartCoroutine(OnTakeDamage(damageValue));
            }
        }
    }

    protected override void Attack()
    {
        if (base.transform.position.x > target.position.x)
        {
            FlipCharacter(_left: false);
        }
        else
        {
            FlipCharacter(_left: true);
        }
        if (timerAttack + timeAttack <= Time.time)
        {
            attack = attackLevel;
            // Ghosting starts with the attack and is turned off when aniAtk3 or aniSkill completes
            // or a hit reaction ends.
            skeletonGhost.ghostingEnabled = true;
            if (!isDead)
            {
                SetAnimation(aniAtt);
            }
            isAttacking = true;
        }
        else if (!isDead)
        {
            SetAnimation(aniNormal, loop: true);
        }
    }

    /// <summary>
    /// The ghost trail is turned off after the inherited disable cleanup.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        skeletonGhost.ghostingEnabled = false;
    }
}
