/*
 * Close-fight enemy whose strike is a multi-stage slam: aniAtt, a hold-up pose kept for
 * timeHoldUp, aniAtkDown, a hold-down pose kept for timeHoldDown, then aniAtkToStand.
 * State_Complete drives these stages, using delayed callbacks for the two holds. When the enemy
 * stands up, a random roll may chain another slam. Attack starts the first slam once timeAttack
 * has passed and counts it in countAttack, which limits the chaining.
 */
using DG.Tweening;
using extension;
using Spine;
using UnityEngine;
using Event = Spine.Event;
using Firebase.Analytics;

public class Enemy3 : EnemyCloseFight
{
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniAtkHoldUp;
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniAtkDown;
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniAtkHoldDown;
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniAtkToStand;

    /// <summary>
    /// Guards the hold-up stage so that another aniAtt completion during the hold does not schedule
    /// a second delayed drop.
    /// </summary>
    private bool isHoldUp;
    private int countAttack;
    public float timeHoldUp = 2f;
    public float timeHoldDown = 1f;

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clearing the flag lets a re-enabled enemy enter the hold-up stage again.
        isHoldUp = false;
    }

    protected override void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniAtt))
        {
            if (!isDead && !isHoldUp)
            {
                isHoldUp = true;
                if (!isDead)
                    SetAnimation(aniAtkHoldUp);
                this.StartDelayMethod(timeHoldUp, () =>
                {
                    // Each delayed step rechecks isDead, since the enemy may die during the hold.
                    if (!isDead)
                    {
                        SetAnimation(aniAtkDown, false);
                        isHoldUp = false;
                    }
                });
            }
        }
        else if (trackEntry.Animation.name.Equals(aniAtkDown))
        {
            if (!isDead)
            {
                isHoldUp = false;
                if (!isDead)
                    SetAnimation(aniAtkHoldDown);
                this.StartDelayMethod(timeHoldDown, () =>
                {
                    if (!isDead)
                    {
                        SetAnimation(aniAtkToStand, false);
                    }
                });
            }
        }
        else if (trackEntry.Animation.name.Equals(aniAtkToStand))
        {
            // timerAttack restarts at every stand-up, so the cooldown counts from the end of the
            // last slam.
            timerAttack = Time.time;
            if (!isDead)
            {
                // The int overload of Random.Range excludes 100, so ran runs from 0 to 99 and ran
                // <= percent passes for percent+1 values: a 66% chance at or below half HP, 46%
                // otherwise.
                int ran = Random.Range(0, 100);
                int percent = currentHP <= hp * 0.5f ? 65 : 45;
                // Attack has already set countAttack to 1, so at most one follow-up chains before
                // the count reaches 2. A failed roll leaves the count at 1, so the next Attack
                // raises it to 2 and that slam gets no follow-up. The count resets to 0 only in
                // the branch where it has reached 2.
                if (ran <= percent && countAttack < 2)
                {
                    notTakeHit = false;
                    // The enemy turns toward the target before the follow-up, since the target may
                    // have moved during the slam.
                    FlipCharacter(transform.position.x <= target.position.x);
                    countAttack++;
                    if (!isDead)
                        SetAnimation(aniAtt, false);
                }
                else
                {
                    notTakeHit = false;
                    isAttacking = false;
                    if (!isDead)
                        SetAnimation(aniNormal);
                    if (countAttack >= 2)
                    {
                        countAttack = 0;
                    }
                }
            }
        }
        else if (trackEntry.Animation.name.Equals(aniUp))
        {
            if (!isDead)
                SetAnimation(aniNormal);
        }
        else if (trackEntry.Animation.name.Equals(aniHit))
        {
            for (int i = 0; i < triggerAtt.Length; i++)
            {
                if (triggerAtt[i] != null)
                    triggerAtt[i].SetActive(false);
                timerAttack = Time.time;
            }

            isHiting = false;
            isAttacking = false;
            if (!isDead)
                SetAnimation(aniNormal);
        }
    }

    protected override void Attack()
    {
        if (transform.position.x > target.position.x)
        {
            FlipCharacter(false);
        }
        else
        {
            FlipCharacter(true);
        }

        if (timerAttack + timeAttack <= Time.time)
        {
            // notTakeHit stays raised for the whole slam sequence and is cleared only at the
            // stand-up.
            notTakeHit = true;
            countAttack++;
            attack = attackLevel;
            SoundManager.Ins.PlayClipSingle(TypeClip.enemy3);
            if (!isDead)
                SetAnimation(aniAtt, false);
            isAttacking = true;
        }
        else if (!isDead)
            SetAnimation(aniNormal);
    }
}
