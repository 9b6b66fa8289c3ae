/*
 * Drives a melee enemy with a gap-closing skill: within offsetSkill on x it leaps at the target
 * whenever the skill cooldown allows, and otherwise walks in and uses a close attack. The skill
 * plays aniSkill, whose move event tweens the enemy toward the target and then plays aniSkill2. An
 * attack event outside aniAtt spawns the skill effect. aniSkill2's completion restarts the skill
 * cooldown and lifts notTakeHit. Close attacks use aniAtt, whose attack and end events open and
 * close triggerAtt[0].
 */
using DG.Tweening;
using Spine;
using UnityEngine;
using Spine.Unity;
using Event = Spine.Event;

public class Enemy8 : EnemyCloseFight
{
    [SpineAnimation]
    public string aniSkill;

    [SpineAnimation]
    public string aniSkill2;

    public float cooldownSkill;

    /// <summary>
    /// timerSkill starts at 0 and is only set when aniSkill2 completes, so the first skill is
    /// available once Time.time reaches cooldownSkill.
    /// </summary>
    private float timerSkill;

    public Transform posAtk;

    public float timeJump = 0.26f;

    /// <summary>
    /// Horizontal range inside which the enemy stops simply walking and starts choosing moves.
    /// </summary>
    public float offsetSkill = 4f;

    protected override void State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniAtt))
        {
            if (!isDead)
            {
                timerAttack = Time.time;
                if (!isDead)
                {
                    SetAnimation(aniNormal, loop: true);
                }
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill2))
        {
            if (!isDead)
            {
                // The skill cooldown counts from the end of aniSkill2.
                timerSkill = Time.time;
                if (!isDead)
                {
                    SetAnimation(aniNormal, loop: true);
                }
                isAttacking = false;
                notTakeHit = false;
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
            isHiting = false;
            isAttacking = false;
            if (!isDead)
            {
                SetAnimation(aniNormal, loop: true);
            }
        }
    }

    protected override void State_Event(TrackEntry trackEntry, Event e)
    {
        if (e.data.name.Equals(eventDie))
        {
            EnemyDie();
        }
        if (e.data.name == eventMove)
        {
            if (trackEntry.Animation.name == aniSkill)
            {
                // Straight-line distance, applied only along x and shortened by 1.3 so the enemy
                // lands short of the target. For example, with the enemy at x 5 and the target at
                // x 2 at the same height, the distance is 3, so the enemy moves −1.7 to x 3.3 over
                // timeJump seconds.
                float num = Vector2.Distance(transform.position, target.position);
                if (!isDead)
                {
                    if (transform.position.x > target.position.x)
                    {
                        transform.DOMoveX(0f - num + 1.3f, timeJump).SetRelative().OnComplete(delegate
                        {
                            if (!isDead)
                            {
                                SetAnimation(aniSkill2);
                            }
                        });
                    }
                    else
                    {
                        transform.DOMoveX(num - 1.3f, timeJump).SetRelative().OnComplete(delegate
                        {
                            if (!isDead)
                            {
                                SetAnimation(aniSkill2);
                            }
                        });
                    }
                }
            }
        }
        else if (e.data.name == eventMoveEnd)
        {
            rib.velocity = Vector2.zero;
        }
        else if (e.data.name == eventAtt1)
        {
            if (trackEntry.Animation.name == aniAtt)
            {
                GameManager.Ins.prefabControl.effectDark.Spawn(posAtk.position);
                triggerAtt[0].SetActive(value: true);
                SoundManager.Ins.PlayClipSingle(TypeClip.enemy8);
            }
            else
            {
                // Any attack event outside aniAtt spawns the skill effect and assigns this enemy
                // to both of its damage components.
                GameObject effect = effectSkill.Spawn(posCallSkill.position);
                SoundManager.Ins.PlayClipSingle(TypeClip.enemy8);
                effect.GetComponent<EffectEnemy8>().damage1.characterController = this;
                effect.GetComponent<EffectEnemy8>().damage2.characterController = this;
            }
        }
        else if (e.data.name == eventAtt2)
        {
            // Closes the melee trigger opened by the aniAtt attack event.
            triggerAtt[0].SetActive(value: false);
        }
    }

    protected override void MovementAndAttack()
    {
        if (currentAnimation == aniNormal)
        {
            isAttacking = false;
            isHiting = false;
        }
        if (isDead || isShocked || isAttacking || isFall)
        {
            return;
        }
        float num = Mathf.Abs(base.transform.position.x - target.position.x);
        // Beyond offsetSkill the enemy only walks; inside it, it turns to face the target before
        // choosing a move.
        if (num >= offsetSkill)
        {
            RunToPlayer(-1.2f);
            base.Move();
            return;
        }
        if (base.transform.position.x > target.position.x)
        {
            FlipCharacter(_left: false);
        }
        else
        {
            FlipCharacter(_left: true);
        }
        if (timerSkill + cooldownSkill <= Time.time)
        {
            notTakeHit = true;
            // Skill damage is 1.5 times the base attack, e.g. 40 becomes 60; notTakeHit stays set
            // until aniSkill2 completes.
            attack = 1.5f * attackLevel;
            isAttacking = true;
            if (!isDead)
            {
                SetAnimation(aniSkill);
            }
        }
        else if (num >= offsetXAtt)
        {
            RunToPlayer(-1.2f);
            base.Move();
        }
        else
        {
            Attack();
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
        // The cooldown counts from the end of the previous aniAtt, since timerAttack is set on its
        // completion or at the end of a hit reaction.
        if (timerAttack + timeAttack <= Time.time)
        {
            attack = attackLevel;
            SetAnimation(aniAtt);
            isAttacking = true;
        }
        else if (!isDead)
        {
            SetAnimation(aniNormal, loop: true);
        }
    }
}
