/*
 * Base behavior for melee enemies: each UpdateMe1 calls the overridable MovementAndAttack, and
 * Spine animation events and completions drive the hit window and movement. An attack either
 * spawns a damaging effect or toggles the first hit trigger, depending on isUseEffect. Movement
 * events push the rigidbody at a speed chosen by the current animation. Completions return the
 * character to idle and clear isAttacking, and a finished hit animation disarms every trigger.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class EnemyCloseFight : EnemyControl
{
    [Spine.Unity.SpineEvent]
    public string eventAtt1;
    [Spine.Unity.SpineEvent]
    public string eventAtt2;
    [Spine.Unity.SpineEvent]
    public string eventMove;
    [Spine.Unity.SpineEvent]
    public string eventMoveEnd;

    public bool isUseEffect;
    [ConditionalHide("isUseEffect", true)]
    public GameObject effectSkill;
    [ConditionalHide("isUseEffect", true)]
    public Transform posCallSkill;

    public TypeClip typeClipAtk;

    /// <summary>
    /// Clears canStart, finds the skeleton among the children if none is assigned, and optionally
    /// plays the animation named start once.
    /// </summary>
    public void SetStart(bool hasAniStart = true)
    {
        canStart = false;
        if (ani == null)
        {
            ani = GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        }
        if (hasAniStart)
        {
            SetAnimation("start", false, false, 0.1f);
        }
    }

    public override void UpdateMe1()
    {
        MovementAndAttack();
    }

    /// <summary>
    /// Acts only when the facing changes; identity rotation faces negative x, and the flipped state
    /// also sets parentHeal's x scale to -1.
    /// </summary>
    public override void FlipCharacter(bool _left = false)
    {
        if (_left != isFlipChar)
        {
            isFlipChar = _left;
            if (_left == true)
            {
                transform.localRotation = Config.flipCharacter;
                parentHeal.transform.localScale = new Vector3(-1, 1, 1);
                return;
            }
            else
            {
                transform.localRotation = Quaternion.identity;
                parentHeal.transform.localScale = new Vector3(1, 1, 1);
                return;
            }
        }
    }

    protected override void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.data.name.Equals(eventDie))
        {
            EnemyDie();
        }
        if (isDead) return;
        if (e.data.name.Equals(eventAtt1))
        {
            if (isUseEffect)
            {
                // The spawned effect takes the character's current rotation and is linked back to
                // this controller through its DamageController.
                GameObject effect = effectSkill.Spawn(posCallSkill.position, transform.localRotation);
                effect.GetComponent<EffectSkill>().Play();
                effect.GetComponent<DamageController>().characterController = this;
            }
            else
            {
                triggerAtt[0].SetActive(true);
            }
            SoundManager.Ins.PlayClipSingle(typeClipAtk, 1f);
            timerAttack = Time.time;
        }
        else if (e.data.name.Equals(eventAtt2))
        {
            if (!isUseEffect)
            {
                triggerAtt[0].SetActive(false);
            }
        }
        else if (e.data.name.Equals(eventMove))
        {
            // Facing is read from the rotation's y component: zero means unflipped, which moves
            // the body toward negative x. An attack lunge uses a random speed of roughly 10 to 13,
            // while getting up (aniUp) drifts at 2.
            if (trackEntry.Animation.name != aniUp)
            {
                if (transform.localRotation.y == 0)
                {
                    rib.velocity = new Vector2(UnityEngine.Random.Range(-10, -13), 0);
                }
                else
                {
                    rib.velocity = new Vector2(UnityEngine.Random.Range(10, 13), 0);
                }
            }
            else
            {
                if (transform.localRotation.y == 0)
                {
                    rib.velocity = new Vector2(-2, 0);
                }
                else
                {
                    rib.velocity = new Vector2(2, 0);
                }
            }
        }
        else if (e.data.name.Equals(eventMoveEnd))
        {
            rib.velocity = Vector2.zero;
            // DOKill(false) stops tweens on the transform where they are, without jumping them to
            // their end values.
            transform. DOKill(false);
        }
    }

    protected override void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniAtt))
        {
            if (!isDead)
            {
                ani.state.SetAnimation(0, aniNormal, true);
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniUp))
        {
            if (!isDead)
                SetAnimation(aniNormal, true, false, 0.1f);
        }
        else if (trackEntry.Animation.name.Equals(aniHit))
        {
            // Every non-null hit trigger is disarmed so none stays live after the hit, and
            // timerAttack is restamped so the next attack waits a full timeAttack.
            for (int i = 0; i < triggerAtt.Length; i++)
            {
                if (triggerAtt[i] != null)
                    triggerAtt[i].SetActive(false);
                timerAttack = Time.time;
            }
            isHiting = false;
            isAttacking = false;
            SetAnimation(aniNormal, true, false, 0.1f);
        }
    }
}
