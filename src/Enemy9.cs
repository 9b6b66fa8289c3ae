/*
 * Drives a close-range enemy with a two-swing alternating combo and a timed charge skill. Each
 * update, MovementAndAttack chooses between running in, starting the charge once its cooldown has
 * passed, or swinging. Spine animation events and completions then switch hit triggers, set damage
 * and chain the next animation. The charge is a tween of the rigidbody whose per-step OnUpdate
 * checks for contact, and isUsingSkill makes that contact strike fire once per charge. timerSkill
 * and timerAttack stamp Time.time to drive both cooldowns, and isAttacking blocks new decisions
 * until an attack returns to idle.
 */
using DG.Tweening;
using extension;
using UnityEngine;

public class Enemy9 : EnemyCloseFight
{
    [Spine.Unity.SpineAnimation]
    public string aniSkill1, aniSkill2, aniSkill3, aniSkill4, aniNormal2, aniAtk21, aniAtk22;
    [Spine.Unity.SpineEvent]
    public string eventStart1, eventEnd1, eventEnd;
    /// <summary>
    /// Length in seconds of the charge tween, which always covers 9 units of x.
    /// </summary>
    public float timeMoveSkill = 1f;
    /// <summary>
    /// Seconds after timerSkill before another charge may start; since timerSkill starts at 0, the
    /// first charge is possible once Time.time reaches this value.
    /// </summary>
    public float cooldownSkill = 8f;
    /// <summary>
    /// Horizontal gap at or beyond which the enemy only runs toward the target; inside it, the
    /// skill or a normal attack is chosen.
    /// </summary>
    public float offsetSkill = 5;


    private float timerSkill;
    /// <summary>
    /// Flipped before each swing, so swings go aniAtt, aniAtk21, aniAtt and so on; the first is
    /// aniAtt because the field starts false.
    /// </summary>
    private bool usingAtk1_Or_2;
    /// <summary>
    /// True from the moment the charge comes within 2 units of the target until the charge tween
    /// completes.
    /// </summary>
    private bool isUsingSkill;

    protected override void MovementAndAttack()
    {
        // Reaching idle is what ends an attack for decision purposes, so any path that returns to
        // aniNormal frees the enemy on the next update.
        if (currentAnimation == aniNormal)
        {
            isAttacking = false;
        }

        if (isDamage || isShocked || isDead || isAttacking || isFall)
        {
            return;
        }
        // Only the x gap is used; vertical distance is ignored.
        float xOff = Mathf.Abs(transform.position.x - target.position.x);
        if (xOff >= offsetSkill)
        {
            RunToPlayer(-1.2f);
            Move();
        }
        else
        {
            if (transform.position.x > target.position.x)
            {
                FlipCharacter();
            }
            else
            {
                FlipCharacter(true);
            }
            // Example: with the default cooldown of 8, a charge that ended at time 20 allows the
            // next one from time 28 on.
            if (timerSkill + cooldownSkill <= Time.time)
            {
                // Charge damage is 1.5 times attackLevel; the movement itself starts only when
                // aniSkill1 completes.
                attack = 0.5f * attackLevel + attackLevel;
                isAttacking = true;
                SetAnimation(aniSkill1);
            }
            else
            {
                // Between offsetXAtt and offsetSkill the enemy closes in; within offsetXAtt it
                // attacks.
                if (xOff >= offsetXAtt)
                {
                    RunToPlayer(-1.2f);
                    Move();
                }
                else
                {
                    Attack();
                }
            }
        }
    }

    protected override void Attack()
    {
        if (transform.position.x > target.position.x)
        {
            FlipCharacter();
        }
        else
        {
            FlipCharacter(true);
        }

        // timerAttack is restamped by the hit events and by completions, so timeAttack counts from
        // the last hit rather than from the start of the swing.
        if (timerAttack + timeAttack <= Time.time)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.enemy9, 0.6f);
            usingAtk1_Or_2 = !usingAtk1_Or_2;

            if (!isDead)
            {
                if (usingAtk1_Or_2)
                {
                    SetAnimation(aniAtt);
                }
                else
                {
                    SetAnimation(aniAtk21);
                }
            }
            isAttacking = true;
        }
        else
        {
            // While the attack is on cooldown the enemy idles in place, facing the target.
            if (!isDead)
                SetAnimation(aniNormal, true, false, 0.1f);
        }
    }

    /// <summary>
    /// Handles only this enemy's events and does not call the base, so the base eventMove lunge
    /// never runs here.
    /// </summary>
    protected override void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.data.name.Equals(eventDie))
        {
            EnemyDie();
        }
        if (isDead) return;
        // aniAtt arms trigger 1 at normal damage; any other animation carrying this event arms
        // trigger 2 instead.
        if (e.data.name.Equals(eventAtt1))
        {
            timerAttack = Time.time;
            if (trackEntry.Animation.name == aniAtt)
            {
                attack = attackLevel;
                triggerAtt[1].SetActive(true);
                SoundManager.Ins.PlayClipSingle(TypeClip.enemy9, 0.5f);
            }
            else
            {
                triggerAtt[2].SetActive(true);
            }
        }
        else if (e.data.name.Equals(eventAtt2))
        {
            attack = attackLevel * 1.5f;
            cantMove = true;
            // The dash covers the current distance to the target at 10 units per second, so a gap
            // of 4 gives a 0.4 second tween; SetRelative makes the value an offset from the
            // current x.
            float distance = GetDistance();
            if (transform.position.x > target.position.x)
            {
                FlipCharacter();
                rib.DOMoveX(-distance, distance / 10f).SetRelative().OnComplete(
                    () =>
                    {
                        // On arrival the hit trigger is armed and aniAtk22 follows; cantMove is
                        // released even if the enemy died during the dash.
                        triggerAtt[1].SetActive(true);

                        if (!isDead)
                        {
                            SetAnimation(aniAtk22, false, false, 0.1f);
                        }
                        cantMove = false;
                    });
            }
            else
            {
                FlipCharacter(true);
                rib.DOMoveX(distance, distance / 10f).SetRelative().OnComplete(() =>
                {
                    triggerAtt[1].SetActive(true);
                    if (!isDead)
                    {
                        SetAnimation(aniAtk22, false, false, 0.1f);
                    }
                    cantMove = false;
                });
            }

        }
        else if (e.data.name.Equals(eventStart1))
        {
            // Half the time this strike carries the shock flag.
            isShock = Random.value >= 0.5;
            triggerAtt[0].SetActive(true);
        }
        else if (e.data.name.Equals(eventEnd))
        {
            if (trackEntry.Animation.name == aniAtt)
            {
                triggerAtt[1].SetActive(false);
            }
        }
        else if (e.data.name.Equals(eventEnd1))
        {
            isShock = false;
            triggerAtt[0].SetActive(false);
        }
        else if (e.data.name.Equals(eventMoveEnd))
        {
            rib.velocity = Vector2.zero;
            // Only the end of aniAtk22 restarts the attack cooldown and disarms trigger 2.
            if (trackEntry.Animation.name == aniAtk22)
            {
                timerAttack = Time.time;
                triggerAtt[2].SetActive(false);
            }
        }
    }

    protected override void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniAtt))
        {
            timerAttack = Time.time;
            if (!isDead)
            {
                triggerAtt[0].SetActive(false);
                if(!isDead)
                    ani.state.SetAnimation(0, aniNormal, true);
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniAtk22))
        {
            if (!isDead)
            {
                timerAttack = Time.time;
                triggerAtt[1].SetActive(false);
                if (!isDead)
                    SetAnimation(aniNormal, true, false, 0.1f);
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill1))
        {
            if (!isDead)
            {
                // The charge loops aniSkill2 on track 0 while the rigidbody moves 9 units toward
                // the target; OnUpdate runs on every tween step to detect contact.
                ani.state.SetAnimation(0, aniSkill2, true);
                isAttacking = true;
                cantMove = true;
                if (transform.position.x > target.position.x)
                {
                    FlipCharacter();
                    rib.DOMoveX(-9, timeMoveSkill).SetRelative().OnComplete(() =>
                    {
                        // Finishing the charge without contact restarts the cooldown and re-arms
                        // the contact check for the next charge, and returns to idle, which frees
                        // the enemy.
                        if (!isUsingSkill && !isDead)
                            SetAnimation(aniNormal, true);
                        timerSkill = Time.time;
                        cantMove = false;
                        isUsingSkill = false;
                    }).OnUpdate(OnUpdate);
                }
                else
                {
                    FlipCharacter(true);
                    rib.DOMoveX(9, timeMoveSkill).SetRelative().OnComplete(() =>
                    {
                        if (!isUsingSkill && !isDead)
                            SetAnimation(aniNormal, true);
                        timerSkill = Time.time;
                        cantMove = false;
                        isUsingSkill = false;
                    }).OnUpdate(OnUpdate);
                }
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill3))
        {
            // aniSkill3 plays on track 1 over the looping charge; half a second after it ends,
            // trigger 3 is disarmed and aniSkill4 follows on the same track.
            if (!isDead)
                this.StartDelayMethod(0.5f, () =>
                {
                    timerSkill = Time.time;
                    triggerAtt[3].SetActive(false);
                    if (!isDead)
                    {
                        ani.state.SetAnimation(1, aniSkill4, false);
                    }
                });
        }
        else if (trackEntry.Animation.name.Equals(aniSkill4))
        {
            if (!isDead)
            {
                timerSkill = Time.time;
                triggerAtt[0].SetActive(false);
                if (!isDead)
                {
                    // Idle is set on track 1 here, and isAttacking is cleared directly.
                    ani.state.SetAnimation(1, aniNormal, true);
                }
                isAttacking = false;
            }
        }
        else
        {
            // A hit and a getting up end as for any close fighter.
            base.State_Complete(trackEntry);
        }
    }

    /// <summary>
    /// Fires the contact strike once per charge when the target is within 2 units: damage becomes
    /// 1.5 times attackLevel, trigger 3 is armed and aniSkill3 plays on track 1. Setting
    /// isUsingSkill also keeps the charge completion from returning to idle, which leaves that to
    /// the aniSkill3 and aniSkill4 chain.
    /// </summary>
    void OnUpdate()
    {
        if (isUsingSkill)
        {
            return;
        }

        if (GetDistance() <= 2f)
        {
            isUsingSkill = true;
            attack = attackLevel + attackLevel * 0.5f;
            triggerAtt[3].SetActive(true);
            if (!isDead)
            {
                ani.state.SetAnimation(1, aniSkill3, false);
            }
            timerSkill = Time.time;
        }
    }
}
