/*
 * Drives a second boss that walks to within offsetXAtt of the target on the x axis. It then
 * chooses, in order, the egg-summoning skill, the Skill3 projectile, the Skill1 dash toward the
 * target, or one of two attacks. Choosing a move only starts a Spine animation and sets
 * isAttacking. State_Event spawns the projectiles, eggs or dash tween at the animation's event,
 * and State_Complete restarts that move's cooldown timer and returns to idle. Each move's damage
 * is scaled to the level once in Init and copied into attack just before its hits appear.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using Spine;
using extension;
using dorteDex;
public class Boss5 : EnemyCloseFight
{
    public Transform posHeal;
    [Header("Damage")]

    public float attackAtk2;
    public float attackSkill1;

    public float attackSkill2;
    public float attackSkill3;
    [Header("Cooldown")]
    public float cooldownSkill1;
    public float cooldownSkill2;
    public float cooldownSkill3;
    public float cooldownAttack2;
    [Header("Spine")]
    [SpineAnimation, SerializeField]
    public string aniAtk2;
    [SpineAnimation, SerializeField]
    public string aniSkill1;
    [SpineAnimation, SerializeField]
    public string aniSkill2;
    [SpineAnimation, SerializeField]
    public string aniSkill3;
    [SpineEvent, SerializeField]
    public string eventCall;
    protected bool isSetDamage = false;
    private float timerSkill1;
    private float timerSkill2;
    private float timerSkill3;
    private float timerAttack2;

    /// <summary>
    /// Level-scaled damage for each move, computed in Init and written into attack when that move's
    /// hits are created.
    /// </summary>
    private float attackSkill1Level;
    private float attackSkill2Level;
    private float attackSkill3Level;

    private float attack2Level;
    public Transform posAtk2;
    /// <summary>
    /// Declared but never read or written in this class.
    /// </summary>
    bool isChangeAtk;
    public float offsetAtk2 = 4;
    /// <summary>
    /// Dash speed for Skill1, in world units per second; it sets the tween's duration.
    /// </summary>
    public float velocityMove = 10;

    public GameObject objSkill;
    public GameObject egg;
    /// <summary>
    /// Number of eggs dropped by one Skill2 cast.
    /// </summary>
    public int numOfEgg = 5;
    /// <summary>
    /// Two points that bound Skill2's drop area: eggs land at a random x between them, at the first
    /// point's height.
    /// </summary>
    public Transform[] posSkill2;
    protected override void Start()
    {
        base.Start();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Setting each timer to minus its cooldown makes Skill1 and Skill2 ready as soon as the
        // boss is enabled. timerSkill3 and timerAttack2 are not reset, so they keep earlier
        // values.
        timerSkill1 = -cooldownSkill1;
        timerSkill2 = -cooldownSkill2;
    }
    /// <summary>
    /// Acts only when the facing actually changes. The health bar's x scale is mirrored together
    /// with the body's rotation.
    /// </summary>
    public override void FlipCharacter(bool isFlip = false)
    {
        if (isFlip != isFlipChar)
        {
            isFlipChar = isFlip;
            if (isFlip)
            {
                transform.localRotation = Config.flipCharacter;
                parentHeal.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                transform.localRotation = Quaternion.identity;
                parentHeal.transform.localScale = new Vector3(1, 1, 1);
            }

        }
    }
    protected override void Update()
    {
        MovementAndAttack();

    }
    protected override void MovementAndAttack()
    {
        if (currentAnimation == aniNormal)
        {
            isAttacking = false;
        }
        // Unlike Boss4 there is no hidden check here; any state that blocks movement returns
        // before a decision is made.
        if (isDamage || isDead || isAttacking || isFall)
        {
            return;
        }
        float distance = Mathf.Abs(this.transform.position.x - target.position.x);
        // Both approaching and melee use offsetXAtt. The boss only stops walking once the x gap
        // falls below it.
        if (distance >= offsetXAtt)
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
            // Skill2 comes first and Skill3 second. Each returns once it starts, so a ready skill
            // always wins over the basic attacks in that frame.
            if (timerSkill2 + cooldownSkill2 <= Time.time)
            {
                SetAnimation(aniSkill2, false);
                SoundManager.Ins.PlayClipSingle(TypeClip.boss5Skill2Die);
                isAttacking = true;
                return;
            }
            //Skill
            if (timerSkill3 + cooldownSkill3 <= Time.time)
            {
                SetAnimation(aniSkill3, false);
                SoundManager.Ins.PlayClipSingle(TypeClip.boss5Skill3);
                isAttacking = true;
                return;
            }

            // Within attack range, gaps above offsetAtk2 use the Skill1 dash if its cooldown
            // allows and Attack2 otherwise; closer gaps use Attack1.
            if (distance > offsetAtk2)
            {
                if (timerSkill1 + cooldownSkill1 <= Time.time)
                {
                    attack = attackSkill1Level;
                    SetAnimation(aniSkill1, false);
                    isAttacking = true;
                }
                else
                {
                    Attack2();
                }


            }
            else
            {
                Attack1();
            }
        }
    }
    public override void Init(int level, EnemyType type, float attack1 = 0, float hp1 = 0, bool isMiniboss = false)
    {
        // Runs the base setup, then scales each move's damage to the level and starts with a full,
        // hidden health bar.
        base.Init(level, type, attack1, hp1);
        this.level = level;
        attackSkill1Level = GameManager.GetDamage(level, attackSkill1);
        attackSkill2Level = GameManager.GetDamage(level, attackSkill2);
        attackSkill3Level = GameManager.GetDamage(level, attackSkill3);
        attack2Level = GameManager.GetDamage(level, attackAtk2);
        barHeal._ClipRight = 1;
        parentHeal.SetActive(false);
    }
    override protected void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (isDead) return;
        if (e.data.name.Equals(eventAtt1))
        {

            if (trackEntry.animation.name == aniAtt)
            {
                SoundManager.Ins.PlayClipSingle(TypeClip.boss5atk1);
            }
            else if (trackEntry.animation.name == aniAtk2)
            {
                // Attack2 and Skill3 create their projectile at the same eventAtt1 event; the
                // animation name decides which coroutine runs.
                StartCoroutine(IAttack2());
            }
            else if (trackEntry.animation.name == aniSkill3)
            {
                StartCoroutine(ISkill3());
            }


        }
        else if (e.data.name.Equals(eventCall))
        {
            if (trackEntry.animation.name == aniSkill2)
            {
                StartCoroutine(ISkill2());
            }


        }
        else if (e.data.name.Equals(eventMove))
        {
            if (trackEntry.animation.name == aniSkill1)
            {
                // The tween runs on x only, but its duration uses the full 2D distance. At a
                // distance of 5 and velocityMove 10, the dash lasts 0.5 seconds, and a move-end
                // event kills it early.
                float distanceSkill1 = Vector2.Distance(target.position, this.transform.position);
                this.transform.DOMoveX(target.position.x, distanceSkill1 / velocityMove);
            }
        }
        else if (e.data.name.Equals(eventMoveEnd))
        {
            this.transform.DOKill();
        }
    }

    /// <summary>
    /// Applies the hit, clamping HP at zero. On death it runs the full death sequence here: it
    /// stops tweens, plays the sound, slows time, drops coins, plays the die animation and posts
    /// the level-up and wave events.
    /// </summary>
    protected override IEnumerator OnTakeDamage(DamageAttack damageValue)
    {
        if (!damageValue.isSkill)
        {
            GameManager.Ins.uiGamePlay.UpdateComboHit();
        }
        if (damageValue.canHurt)
        {
            if (currentHP - damageValue.damage <= 0)
            {
                currentHP = 0;
                isDead = true;
            }
            else
            {
                currentHP -= damageValue.damage;
            }
            if (damageValue.damage > 0)
            {
                UpdateBarHeal();
                GetHurtColor();
                GameManager.Ins.uiGamePlay.EffectLoseHp(damageValue.damage, posShowLostHp.position, damageValue.isCrit);
            }
        }
        if (isDead)
        {
            this.transform.DOKill();
            SoundManager.Ins.PlayClipSingle(TypeClip.boss5Skill2Die);
            GameManager.Ins.timerManager.DoSlowmotion(2);
            GameManager.Ins.spawnManager.ThrowCoinInMap(this);
            SetAnimation(aniDie);
            EventDispatcher.Instance.PostEvent(EventID.LevelUp, exp);
            EventDispatcher.Instance.PostEvent(EventID.SpawnWave, this.gameObject);
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Each completed move restarts its own cooldown timer, so cooldowns count from the end of the
    /// animation; completing the die animation hands off to EnemyDie.
    /// </summary>
    protected override void State_Complete(TrackEntry trackEntry)
    {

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
                timerAttack2 = Time.time;
                SetAnimation(aniNormal, true);
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniDie))
        {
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
        else if (trackEntry.animation.name == aniSkill2)
        {
            if (!isDead)
            {
                timerSkill2 = Time.time;
                SetAnimation(aniNormal, true);
                isAttacking = false;
            }
        }
        else if (trackEntry.animation.name == aniSkill3)
        {
            if (!isDead)
            {
                timerSkill3 = Time.time;
                SetAnimation(aniNormal, true);
                isAttacking = false;
            }
        }
    }
    /// <summary>
    /// Overridden with an empty body, so attacks start only through Attack1 and Attack2.
    /// </summary>
    protected override void Attack()
    {

    }
    /// <summary>
    /// Faces the target, then swings if the normal attack's cooldown has passed, or idles while it
    /// is still cooling down.
    /// </summary>
    void Attack1()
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
            SetAnimation(aniAtt, false);
            isAttacking = true;
        }
        else
        {
            SetAnimation(aniNormal, true);
        }
    }
    void Attack2()
    {
        if (transform.position.x > target.position.x)
        {
            FlipCharacter(false);
        }
        else
        {
            FlipCharacter(true);
        }

        if (timerAttack2 + cooldownAttack2 <= Time.time)
        {
            attack = attack2Level;
            SetAnimation(aniAtk2, false);
            SoundManager.Ins.PlayClipSingle(TypeClip.boss5atk21);
            isAttacking = true;
        }

        else
        {
            SetAnimation(aniNormal, true);
        }
    }

    IEnumerator IAttack2()
    {
        GameObject clone = objSkill.Spawn(posAtk2.position);
        SoundManager.Ins.PlayClipSingle(TypeClip.boss5atk22);
        // A zero y component in the boss's local rotation means unflipped. The projectile is set
        // to face the same way, at 0 or 180 degrees about y.
        if (transform.localRotation.y == 0)
        {
            clone.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else clone.transform.localRotation = Quaternion.Euler(0, 180, 0);
        attack = attack2Level;
        // The spawned Boss5Skill reads its damage from this boss, which is why attack is set
        // first.
        clone.GetComponent<Boss5Skill>().SpawnSilkSpider(this);
        yield return null;
    }
    IEnumerator ISkill3()
    {
        GameObject clone = objSkill.Spawn(posAtk2.position);
        if (transform.localRotation.y == 0)
        {
            clone.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else clone.transform.localRotation = Quaternion.Euler(0, 180, 0);
        attack = attackSkill3Level;
        clone.GetComponent<Boss5Skill>().SpawnPoison(this);
        yield return null;
    }
    IEnumerator ISkill2()
    {
        attack = attackSkill2Level;
        // Each egg raises the wave's enemy count, so the wave cannot end while eggs or the spiders
        // they hatch remain. Each egg is then set up and starts its hatching animation.
        for (int i = 0; i < numOfEgg; i++)
        {
            GameObject obj = egg.Spawn(
                new Vector3(Random.Range(posSkill2[0].position.x, posSkill2[1].position.x),
                posSkill2[0].position.y, 0));
            GameManager.Ins.spawnManager.countEnemy++;
            obj.GetComponent<Boss5Egg>().Init(level, EnemyType.boss5);
            obj.GetComponent<Boss5Egg>().SpawnEgg();
        }
        yield return null;
    }
}
