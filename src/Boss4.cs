/*
 * Drives a boss enemy that walks toward the target until the gap on the x axis is under
 * offsetSkill1, then picks one move from a priority chain of timed skills and two basic attacks.
 * Update calls MovementAndAttack every frame. Choosing a move only starts a Spine animation and
 * sets isAttacking. The Spine event and complete callbacks then spawn the hit objects, set attack
 * and restart the cooldown timers. Skill2 splits the boss into two pooled Boss4 clones and
 * CheckSkill2 later merges them back, while clones with isEnemyChild set use only the basic
 * attacks.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using Spine;
using extension;
using dorteDex;
public class Boss4 : EnemyCloseFight
{
    [SpineAnimation, SerializeField]
    public string aniAtk2;
    [SpineAnimation, SerializeField]
    public string aniSkill1;
    [SpineAnimation, SerializeField]
    public string aniSkill3;
    public float attackSkill1;
    public Transform posHeal;
    protected bool isSetDamage = false;
    public Transform posAtk1;
    public Transform posAtk2;
    public Transform[] posSkill;
    public GameObject effectSkill1, effectSkill3, effectAtk1;
    public Transform posEffectAtk1;
    public ParticleSystem effectDark;
    public float cooldownSkill1;
    public float cooldownSkill2;
    public float cooldownSkill3;
    public float cooldownAttack2;
    private float timerSkill1;
    private float timerSkill2;
    private float timerSkill3;
    private float timerAttack2;
    public bool isEnemyChild;
    /// <summary>
    /// Skill1 damage scaled to the level in Init; it is copied into attack when the Skill1 event
    /// fires.
    /// </summary>
    private float atkSkillLevel;
    /// <summary>
    /// Cleared when a split starts and set again at the end of CheckSkill2, so a second Skill2
    /// cannot begin while clones are out.
    /// </summary>
    private bool canUsingSkill2;
    public GameObject bulletAtk1;
    /// <summary>
    /// Set by every third non-skill hit in OnTakeDamage and cleared when the reflect skill starts,
    /// so reflect is earned by hits and not by time alone.
    /// </summary>
    private bool canUsingSkill3;
    public _2dxFX_Teleportation effectSkill2;
    public GameObject parEffectSkill2;
    public GameObject EnemySkill2;
    /// <summary>
    /// Holds the two clones of the latest split; the array is created once and refilled on later
    /// splits.
    /// </summary>
    private Boss4[] boss4Enemy;
    public int indexChild { get; set; }
    public float offsetJumpAtk2 = 2;
    public float offsetSkill1 = 4;
    public float ofssetAtk2 = 1.5f;
    public float durationSkill3 = 10;
    public float durationSkill2 = 10;
    protected override void Start()
    {
        base.Start();
        ani.state.Start += State_Start;
    }
    /// <summary>
    /// Plays the death sound as soon as the die animation starts on the Spine state; State_Complete
    /// plays it again when that animation ends.
    /// </summary>
    private void State_Start(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniDie))
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.boss4Die);
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        Hide(false);
        // Backdating the timer by 10 seconds makes Skill1 ready at once when cooldownSkill1 is 10
        // or less. With a cooldown of 15 it waits 5 seconds, while Skill2 always waits its full
        // cooldown after enabling.
        timerSkill1 = Time.time - 10;
        timerSkill2 = Time.time;
        timerSkill3 = Time.time - 10;
        canUsingSkill2 = true;
        if (!isEnemyChild)
        {
            effectSkill3.SetActive(false);
        }
    }
    protected override void Update()
    {

        MovementAndAttack();

    }
    protected override void MovementAndAttack()
    {
        // Clearing the flag whenever idle is playing keeps isAttacking from outliving a move whose
        // animation was replaced before it completed.
        if (currentAnimation == aniNormal)
        {
            isAttacking = false;
        }
        // isHide is true during a split, so the hidden boss makes no decisions until CheckSkill2
        // shows it again.
        if (isDamage || isDead || isAttacking || isFall || isHide)
        {
            return;
        }
        // Only horizontal distance counts; a target above or below at the same x is treated as in
        // range.
        float distance = Mathf.Abs(this.transform.position.x - target.position.x);
        if (distance >= offsetSkill1)
        {
            RunToPlayer(-1.2f);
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
            // Skill1 comes first, then Skill2, then Skill3. Each one that starts returns at once,
            // so at most one skill starts in a frame and the basic attacks below are skipped.
            if (!isEnemyChild)
            {
                if (timerSkill1 + cooldownSkill1 <= Time.time)
                {
                    timerSkill1 = Time.time;
                    SetAnimation(aniSkill1, false);
                    SoundManager.Ins.PlayClipSingle(TypeClip.boss4Skill1);
                    isAttacking = true;
                    return;
                    //Skill1
                }
                else
                {
                    SetAnimation(aniNormal, true);
                }
                if (timerSkill2 + cooldownSkill2 <= Time.time && canUsingSkill2)
                {
                    canUsingSkill2 = false;
                    isAttacking = true;
                    StartCoroutine(Skill2());
                    return;
                    //Skill2
                }
                else
                {
                    SetAnimation(aniNormal, true);
                }

                // Skill3 needs both the hit-count unlock and its own cooldown. The cooldown also
                // restarts when the reflect window closes.
                if (canUsingSkill3)
                {
                    if (timerSkill3 + cooldownSkill3 <= Time.time)
                    {
                        timerSkill3 = Time.time;
                        isAttacking = true;
                        SetAnimation(aniSkill3, false);
                        SoundManager.Ins.PlayClipSingle(TypeClip.boss4Skill3);
                        canUsingSkill3 = false;
                        return;
                        //Skill3
                    }
                    else
                    {
                        SetAnimation(aniNormal, true);
                    }
                }

            }

            // Attack1 covers gaps from offsetXAtt up to offsetSkill1, and Attack2 covers gaps from
            // ofssetAtk2 up to offsetXAtt. With ofssetAtk2 at its default 1.5, a gap of 1.0 starts
            // neither attack and only the idle animation plays.
            if (distance >= offsetXAtt)
            {
                // timerAttack is restarted in State_Complete, so the cooldown counts from the end
                // of the previous swing.
                if (timerAttack + timeAttack <= Time.time)
                {
                    SetAnimation(aniAtt, false);
                    SoundManager.Ins.PlayClipSingle(TypeClip.boss4Atk1);
                    isAttacking = true;
                    //atttack1
                }
                else
                {
                    SetAnimation(aniNormal, true);
                }


            }
            else if (distance >= ofssetAtk2)
            {
                if (timerAttack2 + cooldownAttack2 <= Time.time)
                {
                    SetAnimation(aniAtk2, false);
                    SoundManager.Ins.PlayClipSingle(TypeClip.boss4Atk2);
                    isAttacking = true;
                    //atttack2
                }
                else
                {
                    SetAnimation(aniNormal, true);
                }


            }

        }
    }
    public override void Init(int level, EnemyType type, float attack1 = 0, float hp1 = 0, bool isMiniboss = false)
    {
        base.Init(level, type, attack1, hp1);
        // Scales the Skill1 damage to the level the same way the base class scales the normal
        // attack.
        atkSkillLevel = GameManager.GetDamage(level, attackSkill1);
        this.level = level;
    }

    override protected void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        // Events from animations still running after death are ignored, so no hit objects appear
        // from a dead boss.
        if (isDead) return;
        if (e.data.name.Equals(eventAtt1))
        {

            if (trackEntry.animation.name == aniAtt)
            {
                // Before each hitbox goes live, attack is set to the value for that move, because
                // the same field is shared by every move.
                attack = attackLevel;
                GameObject clone = effectAtk1.Spawn(posEffectAtk1.position);
                // A zero quaternion y component means the boss is unrotated, so the effect keeps
                // the default facing; otherwise it takes the flipped rotation.
                if (transform.rotation.y == 0)
                {
                    clone.transform.rotation = Quaternion.identity;
                }
                else clone.transform.rotation = Config.flipCharacter;
                // Ties the spawned damage object back to this boss as its owner.
                clone.GetComponent<DamageController>().characterController = this;

            }
            else if (trackEntry.animation.name == aniAtk2)
            {
                attack = attackLevel;
                // This trigger stays on until the Attack2 animation completes, where
                // State_Complete switches it off again.
                triggerAtt[0].SetActive(true);
                GameManager.Ins.cameraControl.SmallShake();
                // Stopping before Play restarts the dark particle burst from its beginning even if
                // the previous burst is still playing.
                effectDark.Stop();
                effectDark.Play();
            }
            else if (trackEntry.animation.name == aniSkill1)
            {
                attack = atkSkillLevel;
                StartCoroutine(Skill1());
            }
            else if (trackEntry.animation.name == aniSkill3)
            {
                // Reflection lasts durationSkill3 seconds. When it ends, both the Skill3 and
                // Skill1 timers restart, so Skill1 cannot fire again until a full cooldown has
                // passed after the reflect window.
                isReflect = true;
                effectSkill3.SetActive(true);
                this.StartDelayMethod(durationSkill3, () =>
                {
                    timerSkill3 = Time.time;
                    this.isReflect = false;
                    effectSkill3.SetActive(false);
                    timerSkill1 = Time.time;
                });
            }
        }
        else if (e.data.name.Equals(eventMoveEnd))
        {
            // Kills any DOTween tween on the transform, ending a movement tween at the animation's
            // move-end event.
            this.transform.DOKill();
        }
        else if (e.data.name.Equals(eventAtt2))
        {
        }
    }

    public override void AttackTrigger(Collider2D other)
    {
        // A hidden or dead boss ignores player hits, which keeps it untouchable during a split.
        if (isDead || isHide) return;
        if (other.CompareTag("AttackPlayer"))
        {
            DamageAttack damage = other.GetComponent<DamageControllerBase>().GetDamage();
            TakeDamage(damage);
            // While reflecting, the boss returns a share of the hit to its source. For a 100
            // damage hit, 100 × 0.75 × 5 / 100 gives 3.75 back to the player, while the boss
            // itself takes 75.
            if (isReflect)
            {
                DamageAttack newDamge = damage;
                newDamge.damage = newDamge.damage * 0.75f * 5 / 100;
                other.GetComponent<DamageControllerBase>().characterController.TakeDamage(newDamge);
            }
        }
    }

    protected override IEnumerator OnTakeDamage(DamageAttack damageValue)
    {

        // Reflection cuts damage taken to 75 percent; every later step uses this reduced value.
        float damageTemp = !isReflect ? damageValue.damage : damageValue.damage * 0.75f;

        if (!damageValue.isSkill)
        {
            GameManager.Ins.uiGamePlay.UpdateComboHit();
            // Only non-skill hits count toward the three hits that unlock Skill3, and the counter
            // restarts at zero each time.
            countHit++;
            if (countHit >= 3)
            {
                canUsingSkill3 = true;
                countHit = 0;
            }
        }
        if (damageValue.canHurt)
        {
            // HP is clamped at zero rather than going negative, and reaching zero marks the boss
            // dead in the same step.
            if (currentHP - damageTemp <= 0)
            {
                currentHP = 0;
                isDead = true;
            }
            else
            {
                currentHP -= damageTemp;
            }
            // Zero-damage hits change nothing on screen: no bar update, tint or damage number.
            if (damageTemp > 0)
            {
                UpdateBarHeal();
                GetHurtColor();
                GameManager.Ins.uiGamePlay.EffectLoseHp(damageTemp, posShowLostHp.position, damageValue.isCrit);
            }
        }


        if (isDead)
        {
            Die();
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Runs the shared death sequence: it stops tweens, slows time, plays the die animation,
    /// disables every attack trigger, drops coins and posts the level-up and wave events. Both
    /// OnTakeDamage and CheckSkill2 call it.
    /// </summary>
    private void Die()
    {
        this.transform.DOKill();
        GameManager.Ins.timerManager.DoSlowmotion(2);
        SetAnimation(aniDie);
        for (int i = 0; i < triggerAtt.Length; i++)
        {
            triggerAtt[i].gameObject.SetActive(false);
        }
        GameManager.Ins.spawnManager.ThrowCoinInMap(this);
        EventDispatcher.Instance.PostEvent(EventID.LevelUp, exp);
        EventDispatcher.Instance.PostEvent(EventID.SpawnWave, this.gameObject);
    }
    protected override void State_Complete(TrackEntry trackEntry)
    {

        // Each completed move restarts its own cooldown timer and returns to idle; these timers
        // are checked in MovementAndAttack.
        if (trackEntry.Animation.name.Equals(aniAtt))
        {

            if (!isDead)
            {
                timerAttack = Time.time;
                SetAnimation(aniNormal, true);
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniAtk2))
        {
            if (!isDead)
            {
                isShock = false;
                triggerAtt[0].SetActive(false);
                timerAttack2 = Time.time;
                isAttacking = false;
                SetAnimation(aniNormal, true);
            }
        }
        else if (trackEntry.Animation.name.Equals(aniDie))
        {
            // Runs when the die animation ends: the health bar is hidden and EnemyDie finishes the
            // removal.
            parentHeal.SetActive(false);
            SoundManager.Ins.PlayClipSingle(TypeClip.boss4Die);
            EnemyDie();
        }
        else if (trackEntry.animation.name == aniSkill1)
        {
            if (!isDead)
            {
                timerSkill1 = Time.time;
                SetAnimation(aniNormal, true);
                isAttacking = false;
            }
        }
        else if (trackEntry.animation.name == aniSkill3)
        {
            // The Skill3 timer is not restarted here because the delayed callback started in
            // State_Event resets it when reflection ends.
            if (!isDead)
            {
                SetAnimation(aniNormal, true);
                isAttacking = false;
            }
        }
    }

    /// <summary>
    /// Shows or hides the health bar together with the body. For the main boss it also hides the
    /// reflect effect, so no reflect visual stays on screen while the boss is hidden.
    /// </summary>
    public override void Hide(bool hide = true)
    {
        base.Hide(hide);
        parentHeal.SetActive(!hide);
        if (!isEnemyChild)
        {
            effectSkill3.SetActive(false);
        }
    }
    /// <summary>
    /// Raises the enemy count by two before the clones exist, so the wave is not counted as clear
    /// during the split. The boss then fades out through the teleport effect in about ten 0.1
    /// second steps.
    /// </summary>
    IEnumerator Skill2()
    {
        GameManager.Ins.spawnManager.countEnemy += 2;
        Hide(true);


        effectSkill2.gameObject.SetActive(true);
        for (float i = 0.0f; i < 1f; i += 0.1f)
        {
            effectSkill2.Teleportation = i;
            yield return new WaitForSeconds(0.1f);
        }
        if (boss4Enemy == null)
        {
            boss4Enemy = new Boss4[2];
        }
        effectSkill2.gameObject.SetActive(false);
        for (int i = 0; i < 2; i++)
        {
            // The first clone spawns on the boss, and the second 1.5 units to its right.
            GameObject obj = EnemySkill2.Spawn(transform.position + new Vector3(1.5f * i, 0, 0));
            Boss4 boss4 = obj.GetComponent<Boss4>();
            boss4Enemy[i] = boss4;
            boss4Enemy[i].indexChild = i;
            boss4Enemy[i].Hide(true);
            boss4Enemy[i].Hide(true);
            // Each clone gets 80 percent of the boss's starting attack and current HP. A boss at
            // 1000 HP gives two clones of 800 HP each.
            boss4Enemy[i].Init(level, EnemyType.boss4, attackStart * 0.8f, currentHP * 0.8f);
            boss4Enemy[i].Init(level, EnemyType.boss4, attackStart * 0.8f, currentHP * 0.8f);
        }
        boss4Enemy[0].effectSkill2.gameObject.SetActive(true);
        boss4Enemy[1].effectSkill2.gameObject.SetActive(true);
        // The clone bodies stay invisible while their teleport effect fades in, and Hide(false)
        // reveals them afterwards.
        boss4Enemy[0].mesh.enabled = false;
        boss4Enemy[1].mesh.enabled = false;

        for (float i = 1f; i > 0f; i -= 0.1f)
        {
            boss4Enemy[0].effectSkill2.Teleportation = i;
            boss4Enemy[1].effectSkill2.Teleportation = i;
            yield return new WaitForSeconds(0.1f);
        }

        boss4Enemy[0].Hide(false);
        boss4Enemy[1].Hide(false);
        boss4Enemy[0].effectSkill2.gameObject.SetActive(false);
        boss4Enemy[1].effectSkill2.gameObject.SetActive(false);
        StartCoroutine(CheckSkill2());
    }
    /// <summary>
    /// Waits durationSkill2 seconds, then fades both clones out and returns them to the pool. The
    /// boss reappears at the second clone's position with its HP rebuilt from what the clones kept.
    /// </summary>
    IEnumerator CheckSkill2()
    {
        yield return new WaitForSeconds(durationSkill2);
        int countAlive = 0;
        for (int i = 0; i < 2; i++)
        {
            // A fallen clone (dead, or already back in the pool) has left the wave count; the
            // merge goes on with what is left.
            if (!boss4Enemy[i].isDead && boss4Enemy[i].gameObject.activeSelf)
            {
                countAlive++;
            }
            // Clones are frozen before fading so they stop moving during the merge.
            boss4Enemy[i].cantMove = true;
        }
        boss4Enemy[0].Hide(true);
        boss4Enemy[1].Hide(true);
        boss4Enemy[0].effectSkill2.gameObject.SetActive(true);
        boss4Enemy[1].effectSkill2.gameObject.SetActive(true);
        for (float i = 0f; i < 1f; i += 0.1f)
        {
            boss4Enemy[0].effectSkill2.Teleportation = i;
            boss4Enemy[1].effectSkill2.Teleportation = i;
            yield return new WaitForSeconds(0.1f);
        }
        boss4Enemy[0].effectSkill2.gameObject.SetActive(false);
        boss4Enemy[1].effectSkill2.gameObject.SetActive(false);
        boss4Enemy[0].gameObject.Recycle();
        boss4Enemy[1].gameObject.Recycle();
        boss4Enemy[0].Hide(false);
        boss4Enemy[1].Hide(false);
        cantMove = true;
        // Recycled objects keep their transforms, so the second clone's last position is still
        // valid here.
        transform.position = boss4Enemy[1].transform.position;
        effectSkill2.gameObject.SetActive(true);
        mesh.enabled = false;
        for (float i = 1f; i > 0f; i -= 0.1f)
        {
            effectSkill2.Teleportation = i;
            yield return new WaitForSeconds(0.1f);
        }
        effectSkill2.gameObject.SetActive(false);
        timerSkill2 = Time.time;
        // Only living clones are taken off the count; the fallen ones have already left it.
        GameManager.Ins.spawnManager.countEnemy -= countAlive;
        // The merged HP is 60 percent of the clones' combined HP. With 500 and 300 left, 800 − 320
        // gives 480, and a clone that died adds 0.
        currentHP = boss4Enemy[0].currentHP + boss4Enemy[1].currentHP - (boss4Enemy[0].currentHP + boss4Enemy[1].currentHP) * 0.4f;
        UpdateBarHeal();
        canUsingSkill2 = true;
        Hide(false);
        cantMove = false;
        // With both clones fallen there is nothing to merge: the boss falls with them.
        if (countAlive == 0)
        {
            isDead = true;
            Die();
        }
    }

    IEnumerator Skill1()
    {
        // Two passes over every Skill1 point, each strike 0.1 to 0.2 seconds after the last, so
        // each point is struck twice.
        for (int i = 0; i < posSkill.Length; i++)
        {

            GameObject clone = effectSkill1.Spawn(posSkill[i].position);
            clone.GetComponent<DamageController>().characterController = this;
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
        }
        for (int i = 0; i < posSkill.Length; i++)
        {
            GameObject clone = effectSkill1.Spawn(posSkill[i].position);
            clone.GetComponent<DamageController>().characterController = this;
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
        }
        // Restarting the timer after the last strike makes the Skill1 cooldown count from the end
        // of the barrage.
        timerSkill1 = Time.time;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }
}
