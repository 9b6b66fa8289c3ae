/*
 * Drives a melee enemy that fires a bullet on every third attack and reacts to hits by either
 * vanishing and reappearing or jumping. Attack counts swings in countAtk. When aniAtt completes,
 * the third swing resets the count and chains into aniSkill, whose attack event calls Skill to
 * spawn the bullet. TakeDamage gives each hit a 30% chance to be replaced by the EffectDestroy
 * teleport. Otherwise damage applies, and a non-skill hit may start Jump, which tweens the
 * rigidbody and is closed by the aniJump completion.
 */
using System.Collections;
using Spine;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using @extension;
using Event = Spine.Event;

public class Enemy7 : EnemyCloseFight
{
    [SpineAnimation]
    public string aniSkill;

    [SpineAnimation]
    public string aniJump;

    /// <summary>
    /// Swings since the last bullet; reset to 0 when the third swing completes.
    /// </summary>
    private int countAtk;

    public GameObject bullet;

    public Transform[] posCallBullet;

    public _2dxFX_DestroyedFX effectDestroy;

    public float velocityJump;

    /// <summary>
    /// Blocks a second jump from starting before aniJump completes.
    /// </summary>
    private bool isJumping;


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
        // For example, the first and second swings complete with countAtk at 1 and 2 and return to
        // idle; the third brings it to 3, so its completion plays aniSkill instead.
        if (timerAttack + timeAttack <= Time.time)
        {
            SetAnimation(aniAtt);
            isAttacking = true;
            countAtk++;
        }
        else
        {
            SetAnimation(aniNormal, loop: true);
        }
    }

    public override void TakeDamage(DamageAttack damageValue)
    {
        // Random.value <= 0.3 gives about a 30% dodge. The dodge skips base.TakeDamage entirely,
        // but a non-skill hit still counts toward the combo.
        if (Random.value <= 0.3f)
        {
            if (!damageValue.isSkill)
            {
                GameManager.Ins.uiGamePlay.UpdateComboHit();
            }
            StartCoroutine(EffectDestroy());
        }
        else
        {
            base.TakeDamage(damageValue);
            if (!damageValue.isSkill && !isJumping)
            {
                isJumping = true;
                StartCoroutine(Jump());
            }
        }
    }

    /// <summary>
    /// Hides the mesh and raises Destroyed from 0 toward 1 in 0.1 steps, one every 0.02 s. While
    /// hidden, it moves the enemy 3 units along x: positive x with no turn about Y, negative
    /// otherwise. It then runs the value back to 0 and shows the mesh again. cantMove holds the
    /// enemy still the whole time.
    /// </summary>
    private IEnumerator EffectDestroy()
    {
        cantMove = true;
        mesh.enabled = false;
        effectDestroy.gameObject.SetActive(true);
        for (float i = 0f; i < 1f; i += 0.1f)
        {
            effectDestroy.Destroyed = i;
            yield return new WaitForSeconds(0.02f);
        }
        // The loop stops below 1, so the end value is set explicitly; the same is done with 0
        // after the reverse loop.
        effectDestroy.Destroyed = 1f;
        if (transform.localRotation.y == 0f)
        {
            transform.position += new Vector3(3f, 0f);
        }
        else
        {
            transform.position += new Vector3(-3f, 0f);
        }
        effectDestroy.gameObject.SetActive(true);
        for (float i = 1f; i > 0f; i -= 0.1f)
        {
            effectDestroy.Destroyed = i;
            yield return new WaitForSeconds(0.02f);
        }
        effectDestroy.Destroyed = 0f;
        effectDestroy.gameObject.SetActive(false);
        mesh.enabled = true;
        cantMove = false;
    }

    /// <summary>
    /// The jump starts 0.1 s after the hit, then locks movement and attacks and tweens the
    /// rigidbody velocityJump units along x over 0.5 s, opposite to the direction Skill sends a
    /// bullet for the same facing.
    /// </summary>
    private IEnumerator Jump()
    {
        yield return new WaitForSeconds(0.1f);
        cantMove = true;
        isAttacking = true;
        if (!isDead)
        {
            SetAnimation(aniJump);
        }
        if (transform.localRotation.y == 0f)
        {
            rib.DOMoveX(velocityJump, 0.5f).SetRelative();
        }
        else
        {
            rib.DOMoveX(0f - velocityJump, 0.5f).SetRelative();
        }
    }

    protected override void State_Event(TrackEntry trackEntry, Event e)
    {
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
            // The same attack event serves both animations: during aniAtt it opens the melee
            // trigger, during any other animation it fires the bullet.
            if (trackEntry.Animation.name==aniAtt)
            {
                triggerAtt[0].SetActive(value: true);
                SoundManager.Ins.PlayClipSingle(TypeClip.enemy1);
            }
            else
            {
                Skill();
            }
        }
        else if (e.data.name.Equals(eventAtt2))
        {
            rib.velocity = Vector2.zero;
        }
        else if (e.data.name.Equals(eventMoveEnd))
        {
            // Kills the tweens on the rigidbody, cutting the jump short when the animation marks
            // the end of movement.
            rib.DOKill();
        }
    }

    protected override void State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniAtt))
        {
            if (!isDead)
            {
                if (countAtk < 3)
                {
                    triggerAtt[0].SetActive(value: false);
                    timerAttack = Time.time;
                    if (!isDead)
                    {
                        ani.state.SetAnimation(0, aniNormal, loop: true);
                    }
                    isAttacking = false;
                }
                else
                {
                    triggerAtt[0].SetActive(value: false);
                    countAtk = 0;
                    isAttacking = true;
                    SetAnimation(aniSkill);
                }
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill))
        {
            if (!isDead)
            {
                timerAttack = Time.time;
                if (!isDead)
                {
                    ani.state.SetAnimation(0, aniNormal, loop: true);
                }
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniJump))
        {
            // The jump completion is the only place isJumping is cleared, which allows Jump again.
            isJumping = false;
            isAttacking = false;
            cantMove = false;
            if (!isDead)
            {
                SetAnimation(aniNormal, loop: true);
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
            rib.velocity = Vector2.zero;
            cantMove = false;
            isHiting = false;
            isAttacking = false;
            if (!isDead)
            {
                SetAnimation(aniNormal, loop: true);
            }
        }
    }

    /// <summary>
    /// Spawns the bullet at the first posCallBullet point and gives it this enemy as its
    /// characterController. It sends the bullet along x, with 6 as MoveX's second argument. With no
    /// turn about Y the bullet is turned 180° and goes toward negative x; otherwise it goes toward
    /// positive x.
    /// </summary>
    private void Skill()
    {
        GameObject gameObject = bullet.Spawn(posCallBullet[0].position);
        SoundManager.Ins.PlayClipSingle(TypeClip.enemy7);
        gameObject.GetComponent<DamageController>().characterController = this;
        if (transform.localRotation.y == 0f)
        {
            gameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            gameObject.GetComponent<BulletEnemy>().MoveX(-1, 6f);
        }
        else
        {
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.GetComponent<BulletEnemy>().MoveX(1, 6f);
        }
    }
}
