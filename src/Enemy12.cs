/*
 * Close-fight enemy with two melee strikes on separate timers and a three-stage skill that raises
 * a ground object under the target. MovementAndAttack chases until within offsetSkill
 * horizontally, then starts the skill when its cooldown allows, and otherwise closes in or calls
 * Attack. State_Complete moves the skill through aniSkill11, aniSkill12 and aniSkill13, spawning
 * the Enemy12Skill object when the first stage ends. It also restarts each move's timer when that
 * move's animation ends. Spine events here only play effects and sounds, zero the body's velocity
 * or end the enemy.
 */
using DG.Tweening;
using extension;
using LitJson;
using Spine;
using UnityEngine;
using Event = Spine.Event;
using Firebase.Analytics;

public class Enemy12 : EnemyCloseFight
{
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniAtk2;
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniSkill11;
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniSkill12;
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniSkill13;
    public float cooldownSkill;
    public GameObject objSkill;
    public Transform posAtk;

    private float timerSkill;
    /// <summary>
    /// Timer for the second strike. It uses the same timeAttack interval as timerAttack.
    /// </summary>
    private float timerAttack2;
    public float offsetSkill = 4;

    protected override void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniAtt))
        {
            if (!isDead)
            {
                notTakeHit = false;
                timerAttack = Time.time;
                if (!isDead)
                    SetAnimation(aniNormal);
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniAtk2))
        {
            if (!isDead)
            {
                notTakeHit = false;
                timerAttack2 = Time.time;
                if (!isDead)
                    SetAnimation(aniNormal);
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill11))
        {
            if (!isDead)
            {
                // The object is placed where the target stands when the first stage ends, not
                // where it stood when the skill began.
                GameObject obj = objSkill.Spawn(target.position);
                // The DamageController may sit on a child object, hence GetComponentInChildren.
                obj.GetComponentInChildren<DamageController>().characterController = this;
                // A zero y in the local rotation means the enemy is unturned, so the object keeps
                // the identity rotation; otherwise it is turned 180° about Y to match the enemy.
                if (transform.localRotation.y == 0f)
                {
                    obj.transform.rotation = Quaternion.identity;
                }
                else
                {
                    obj.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }

                // ShowUp starts the object's own rise, hold and sink sequence.
                obj.GetComponent<Enemy12Skill>().ShowUp();
                SetAnimation(aniSkill12, false);
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill12))
        {
            if (!isDead)
            {
                SetAnimation(aniSkill13, false);
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill13))
        {
            if (!isDead)
            {
                timerSkill = Time.time;
                if (!isDead)
                    SetAnimation(aniNormal);
                // isAttacking stays true through all three stages, which keeps MovementAndAttack
                // from moving the enemy until this point.
                isAttacking = false;
                notTakeHit = false;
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

    protected override void State_Event(Spine.TrackEntry trackEntry, Event e)
    {
        // The branches are exclusive, so a die event is never also tested against the move and
        // attack event names.
        if (e.data.name.Equals(eventDie))
        {
            EnemyDie();
        }
        else if (e.data.name == eventMoveEnd)
        {
            rib.velocity = Vector2.zero;
        }
        else if (e.data.name == eventAtt1)
        {
            // No hit trigger is enabled here. These branches only spawn the dark effect at posAtk
            // and play each strike's own sound.
            if (trackEntry.Animation.name == aniAtt)
            {
                GameManager.Ins.prefabControl.effectDark.Spawn(posAtk.position);
                SoundManager.Ins.PlayClipSingle(TypeClip.enemyCao);
            }
            else if(trackEntry.Animation.name == aniAtk2)
            {
                GameManager.Ins.prefabControl.effectDark.Spawn(posAtk.position);
                SoundManager.Ins.PlayClipSingle(TypeClip.enemyDapdat);
            }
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
            return;

        float distance = Mathf.Abs(transform.position.x - target.position.x);
        if (distance >= offsetSkill)
        {
            RunToPlayer(-1.2f, true);
            Move();
        }
        else
        {
            if (transform.position.x > target.position.x)
            {
                FlipCharacter(false);
            }
            else
            {
                FlipCharacter(true);
            }

            if (timerSkill + cooldownSkill <= Time.time)
            {
                // The skill deals 1.5 times attackLevel, for example 15 for 10. Attack sets the
                // value back to the full attackLevel.
                attack = 1.5f * attackLevel;
                // Hits leave the chain whole, as they do the strikes, so its end restarts the cooldown.
                notTakeHit = true;
                isAttacking = true;
                if (!isDead)
                    SetAnimation(aniSkill11, false);
                return;
            }

            // Unlike Enemy11 there is no back-off branch, so anything within offsetXAtt leads to
            // Attack.
            if (distance >= offsetXAtt)
            {
                RunToPlayer(-1.2f, true);
                Move();
            }
            else
            {
                Attack();
            }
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

        // The first strike has priority, and the second is used only while the first is cooling
        // down. For example, with timeAttack 2, if aniAtt ended at 10 and aniAtk2 at 7, then at 11
        // the first is still waiting (10+2 > 11) but the second is ready (7+2 ≤ 11).
        if (timerAttack + timeAttack <= Time.time)
        {
            attack = attackLevel;
            notTakeHit = true;
            SetAnimation(aniAtt, false);
            isAttacking = true;
        }
        else if (timerAttack2 + timeAttack <= Time.time)
        {
            attack = attackLevel;
            notTakeHit = true;
            SetAnimation(aniAtk2, false);
            isAttacking = true;
        }
        else if (!isDead)
            SetAnimation(aniNormal);
    }
}
