/*
 * Close-fight enemy that chases until it is within offsetSkill on the horizontal axis, then casts
 * a homing skill or makes a melee strike. MovementAndAttack chooses between chasing, backing away,
 * the skill and Attack. Spine events spawn the skill object or enable the strike's hit trigger.
 * State_Complete disables that trigger, restarts the matching timer and returns to idle. Death is
 * handled when aniDie completes.
 */
using extension;
using Spine;
using UnityEngine;

using Event = Spine.Event;
using Firebase.Analytics;

public class Enemy11 : EnemyCloseFight
{
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniSkill;
    public float cooldownSkill;
    public GameObject objSkill;
    public Transform posAtk;
    private float timerSkill;
    public Transform posSkill;
    public float offsetSkill = 4;

    protected override void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniAtt))
        {
            if (!isDead)
            {
                // The hit trigger enabled by the strike's eventAtt1 is switched off here, so it is
                // live only from that event to the end of the animation.
                triggerAtt[0].SetActive(false);
                notTakeHit = false;
                timerAttack = Time.time;
                if (!isDead)
                    SetAnimation(aniNormal);
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill))
        {
            if (!isDead)
            {
                timerSkill = Time.time;
                if (!isDead)
                    SetAnimation(aniNormal);
                isAttacking = false;
                notTakeHit = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniDie))
        {
            EnemyDie();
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
        if (e.data.name == eventAtt1)
        {
            if (trackEntry.Animation.name == aniAtt)
            {
                GameManager.Ins.prefabControl.effectDark.Spawn(posAtk.position);
                triggerAtt[0].SetActive(true);
                SoundManager.Ins.PlayClipSingle(TypeClip.enemyDapdat);
            }
            else if (trackEntry.Animation.name == aniSkill)
            {
                // The local objSkill hides the prefab field, which is why the prefab is reached
                // through this.objSkill.
                GameObject objSkill = this.objSkill.Spawn(posSkill.position);
                objSkill.GetComponent<DamageController>().characterController = this;
                // The spawned object follows the player's posHeal transform, so the skill homes on
                // the player.
                objSkill.GetComponent<FollowTarget2D>().StartFollow(GameManager.Ins.spawnManager.playerControl.posHeal
                    .transform);
                SoundManager.Ins.PlayClipSingle(TypeClip.enemyVutlua);
            }
        }
    }

    protected override void MovementAndAttack()
    {
        // Idle clears the attack and hit flags before the guard below, so being in idle never
        // blocks movement.
        if (currentAnimation == aniNormal)
        {
            isAttacking = false;
            isHiting = false;
        }

        if (isDead || isShocked || isAttacking || isFall)
            return;

        float distance = Mathf.Abs(transform.position.x - target.position.x);
        // Only horizontal distance counts. With the default offsetSkill of 4, at distance 5 the
        // enemy keeps chasing even if the skill is ready; at distance 3 it turns to face the
        // target and may cast.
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
                // The skill deals 70% of attackLevel, for example 7 for an attackLevel of 10.
                // Attack sets the value back to the full attackLevel before each strike.
                attack = 0.7f * attackLevel;
                isAttacking = true;
                if (!isDead)
                    SetAnimation(aniSkill, false);
                // Returning here stops the range logic below from replacing the skill animation in
                // the same call.
                return;
            }

            if (distance >= offsetXAtt)
            {
                RunToPlayer(-1.2f, true);
                Move();
            }
            else if (distance <= offsetXMoveBack)
            {
                // When too close, the enemy backs off if canMoveBack allows; otherwise it strikes
                // where it stands.
                if (canMoveBack)
                {
                    MoveFarPlayer();
                    Move();
                }
                else
                {
                    Attack();
                }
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

        if (timerAttack + timeAttack <= Time.time)
        {
            attack = attackLevel;
            // notTakeHit stays raised until aniAtt completes.
            notTakeHit = true;
            SetAnimation(aniAtt, false);
            isAttacking = true;
        }
        else if (!isDead)
            SetAnimation(aniNormal);
    }
}
