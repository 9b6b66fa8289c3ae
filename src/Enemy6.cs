/*
 * Drives an enemy whose attack summons a skill effect that follows the target, while the enemy
 * stands still. Attack sets cantMove and plays aniAtt. The animation's attack event spawns the
 * effect. A callback scheduled for durationAtk seconds later lifts cantMove and restarts the
 * attack cooldown.
 */
using Spine;
using UnityEngine;
using @extension;
using Event = Spine.Event;

public class Enemy6 : EnemyCloseFight
{
    private GameObject effectSkillClone;

    public float durationAtk = 5f;

    protected override void State_Event(TrackEntry trackEntry, Event e)
    {
        // A die event is handled even after death; every other event is ignored once dead.
        if (e.data.name.Equals(eventDie))
        {
            EnemyDie();
        }
        if (isDead)
        {
            return;
        }
        if (e.data.name.Equals(eventAtt1))
        {
            effectSkillClone = effectSkill.Spawn(posCallSkill.position, transform.localRotation);
            effectSkillClone.GetComponent<FollowTarget>().SetTarget(target, this);
            this.StartDelayMethod(durationAtk, () => {
                timerAttack = Time.time;
                cantMove = false;
            });
        }
        else if (e.data.name.Equals(eventMoveEnd))
        {
            rib.velocity = Vector2.zero;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Disabling resets movement and cooldown and hands the spawned effect back with Recycle.
        cantMove = false;
        timerAttack = Time.time;
        if (effectSkillClone!=null)
        {
            effectSkillClone.Recycle();
            effectSkillClone = null;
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
            isAttacking = true;
            if (!isDead)
            {
                SetAnimation(aniAtt);
            }
            cantMove = true;
        }
        else
        {
            SetAnimation(aniNormal, loop: true);
        }
    }
}
