/*
 * Close-fight enemy with two moves: a normal attack that fires a curving projectile, and a
 * cooldown skill that summons a skeleton enemy. Attack picks the move, and Spine events on the
 * animations trigger the effects. State_Complete restarts the matching timer and returns to the
 * idle loop. timerSkill starts at 0, so with the default cooldownSkill of 8 the skill first
 * becomes available once Time.time reaches 8.
 */
using extension;
using Spine;
using UnityEngine;

using Event = Spine.Event;
using Firebase.Analytics;

public class Enemy10 : EnemyCloseFight
{
    [Spine.Unity.SpineAnimation(dataField: "ani")] public string aniSkill;
    private float timerSkill;
    public float cooldownSkill = 8;
    public Transform posCallSkill1;
    public GameObject skeletonPrefab;

    protected override void State_Event(Spine.TrackEntry trackEntry, Event e)
    {
        // The die event is handled before the isDead guard, so a death animation's event still
        // ends the enemy.
        if (e.data.name.Equals(eventDie))
        {
            EnemyDie();
        }

        if (isDead)
            return;
        if (e.data.name.Equals(eventAtt1))
        {
            if (trackEntry.animation.name == aniAtt)
            {
                SoundManager.Ins.PlayClipSingle(TypeClip.enemy10);
                attack = attackLevel;
                GameObject effect = effectSkill.Spawn(posCallSkill.position);
                effect.GetComponent<DamageController>().characterController = this;
                // A rotation's y component is 0 when the enemy is unturned and 1 when it is turned
                // 180° about Y, so the projectile direction follows facing: -1 when unturned, 1
                // when turned.
                if (transform.localRotation.y == 0f)
                {
                    effect.GetComponent<MovementCurve>().Init(-1,
                        new Vector3(posCallSkill.position.x, posCallSkill.position.y));
                }
                else
                {
                    effect.GetComponent<MovementCurve>().Init(1,
                        new Vector3(posCallSkill.position.x, posCallSkill.position.y));
                }
            }
            else
            {
                // Any eventAtt1 not fired by aniAtt lands here, which includes the skill
                // animation.
                var enemy = skeletonPrefab.Spawn(posCallSkill1.position);
                enemy.GetComponent<EnemyCloseFight>().SetStart(true);
                // Init runs one second after the spawn, later than the SetStart(true) call on the
                // new enemy.
                this.StartDelayMethod(1,
                    () =>
                    {
                        enemy.GetComponent<EnemyCloseFight>().Init(1, EnemyType.enemy10, 0, 0, false);
                    });
                // The summoned enemy is added to the spawn manager's enemy count, and its prefab
                // is registered through AddEnemyToPool.
                GameManager.Ins.spawnManager.countEnemy++;
                GameManager.Ins.spawnManager.AddEnemyToPool(skeletonPrefab);
            }
        }
        else if (e.data.name.Equals(eventAtt2))
        {
        }
        else if (e.data.name.Equals(eventMoveEnd))
        {
            rib.velocity = Vector2.zero;
        }
    }

    protected override void State_Complete(Spine.TrackEntry trackEntry)
    {
        // This test stands apart from the chain below, so after an aniAtt completion the other
        // name tests still run, and none of them match it.
        if (trackEntry.Animation.name.Equals(aniAtt) && !isDead)
        {
            timerAttack = Time.time;
            if (!isDead)
                ani.state.SetAnimation(0, aniNormal, true);
            isAttacking = false;
        }

        if (trackEntry.Animation.name.Equals(aniSkill))
        {
            if (!isDead)
            {
                // The skill timer restarts only on completion, so the cooldown counts from the end
                // of the skill, not its start.
                timerSkill = Time.time;
                if (!isDead)
                    ani.state.SetAnimation(0, aniNormal, true);
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniUp))
        {
            if (!isDead)
                SetAnimation(aniNormal);
        }
        else if (trackEntry.Animation.name.Equals(aniHit))
        {
            // The timerAttack reset sits inside the loop, so it does not run at all when
            // triggerAtt is empty.
            for (int i = 0; i < triggerAtt.Length; i++)
            {
                if (triggerAtt[i] != null)
                    triggerAtt[i].SetActive(false);
                timerAttack = Time.time;
            }

            isHiting = false;
            isAttacking = false;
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

        // The skill is checked first, so it wins when both cooldowns have run out. With
        // cooldownSkill 8 and timerSkill 100, it is chosen from Time.time 108 onward.
        if (timerSkill + cooldownSkill <= Time.time)
        {
            isAttacking = true;
            if (!isDead)
                SetAnimation(aniSkill, false);
        }
        else if (timerAttack + timeAttack <= Time.time)
        {
            isAttacking = true;
            if (!isDead)
                SetAnimation(aniAtt);
        }
        else if (!isDead)
            SetAnimation(aniNormal);
    }
}
