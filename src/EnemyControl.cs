/*
 * Runs one pooled enemy that chases the player and fights in melee. Init scales attack and hp by
 * level and resets the enemy's state. Subclasses call MovementAndAttack each frame to chase, back
 * off or attack depending on horizontal distance to the target. Hits from "AttackPlayer" colliders
 * enter through OnTriggerEnter2D and go through TakeDamage to the OnTakeDamage coroutine, which
 * plays the reaction, updates the health bar, applies stun and handles death. OnEnable and
 * OnDisable reset flags so a recycled instance starts fresh, and canStart stays false for 0.6 s
 * after Init, which blocks both movement and damage.
 */
using DG.Tweening;
using extension;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using dorteDex;

public class EnemyControl : BaseCharacterController
{
    public string nameEnemy;

    public EnemyType enemyType;

    public GameObject effectStun;

    /// <summary>
    /// Flying enemies animate on movement along either axis, and on death they get gravity and
    /// drag. OnDisable undoes both.
    /// </summary>
    public bool isFly;
    public bool isFall;
    public bool isBoss;
    public bool isSpecial;
    public bool isCanFall;
    public bool canMoveBack;

    /// <summary>
    /// When true, hits still deal damage but cause no hit, fall, push-back or stun reaction.
    /// </summary>
    public bool notTakeHit;

    /// <summary>
    /// Horizontal distance at or beyond which the enemy walks toward the target. OnEnable re-rolls
    /// it each time to between 0.2 below and 0.4 above its base value.
    /// </summary>
    public float offsetXAtt;
    /// <summary>
    /// At or within this distance, an enemy with canMoveBack that has taken maxHit hits retreats
    /// instead of attacking.
    /// </summary>
    public float offsetXMoveBack;
    public float ofssetY;
    public float moveSpeed2;

    /// <summary>
    /// Multiplies only the horizontal step in Move. Init re-rolls it within ±0.2 of its base value.
    /// </summary>
    public float speedBonus;
    /// <summary>
    /// Extra damage handed to the base GetDamageAttack. BuffDamage sets it and a delayed call sets
    /// it back to 0.
    /// </summary>
    public float bonusAttack;
    /// <summary>
    /// Attack starts a new attack clip only when timerAttack + timeAttack &lt;= Time.time.
    /// EnemyShoot stamps timerAttack when an attack or hit clip completes.
    /// </summary>
    protected float timerAttack;
    public float timeAttack;
    /// <summary>
    /// When set, AttackTrigger sends half the incoming damage back to its source and this enemy
    /// takes none.
    /// </summary>
    protected bool isReflect;

    /// <summary>
    /// Attack hitboxes, switched off on death and on disable. Null entries are skipped.
    /// </summary>
    public GameObject[] triggerAtt;

    /// <summary>
    /// Index 0 is applied for 0.2 s on each hit flash; index 1 is the shader set at Init and
    /// restored after the flash.
    /// </summary>
    public Shader[] shader;
    public MeshRenderer mesh;

    public Collider2D boxCollider2D;

    /// <summary>
    /// Backing cache for target. It is refetched whenever it reads as null.
    /// </summary>
    private Transform target2;

    public float scaleBoss = 1.0f;

    /// <summary>
    /// Only the x parts are used, as relative moves away from the target over 0.2 s when knocked
    /// down or pushed back.
    /// </summary>
    public Vector2 throwOut = new Vector2(2, 1);
    public Vector2 velocityPush = new Vector2(3, 1);

    [SpineAnimation]
    public string aniRun;

    [SpineAnimation]
    public string aniNormal;

    [SpineAnimation]
    public string aniAtt;

    [SpineAnimation]
    public string aniDie;

    [SpineAnimation]
    public string aniHit;

    [SpineAnimation]
    public string aniFall;

    [SpineAnimation]
    public string aniUp;

    [SpineEvent]
    public string eventDie = "die";

    /// <summary>
    /// Init overwrites this, so the inspector value only lasts until the first Init.
    /// </summary>
    public int coinDrop = 4;

    public Transform posShowLostHp;
    public Transform posBlood;

    public bool isHiting;

    /// <summary>
    /// Base values that Init scales by level through GameManager.GetDamage and GetHp when it is
    /// passed 0 for attack or hp.
    /// </summary>
    public float attackStart;
    public float hpStart;

    /// <summary>
    /// Falls back to the spawn manager's player each time the cache reads null.
    /// </summary>
    public Transform target
    {
        get
        { 
            if(target2 == null)
            {
                target2 = GameManager.Ins.spawnManager.playerControl.transform;
            }

            return target2;
        }
    }

    public PlayerControl playerControl
    {
        set;
        get;
    }
    /// <summary>
    /// Hits needed before a canMoveBack enemy retreats from close range.
    /// </summary>
    public int maxHit = 2;
    public GameObject parentHeal;
    public _2dxFX_Clipping barHeal;

    /// <summary>
    /// False from OnEnable until Appear's 0.6 s delay ends. While false, Move, MovementAndAttack
    /// and TakeDamage do nothing.
    /// </summary>
    protected bool canStart;

    /// <summary>
    /// Base offsetXAtt, captured while this is still 0, so repeated enables re-roll from the base
    /// instead of adding to earlier rolls.
    /// </summary>
    private float offsetAtkTemp;

    protected override void OnEnable()
    {
        Register();
        if(effectStun != null)
        {
            effectStun.SetActive(false);
        }
        canStart = false;
        if(offsetAtkTemp == 0)
        {
            offsetAtkTemp = offsetXAtt;
        }

        // Example: a base of 1.5 gives an offset between 1.3 and 1.9.
        offsetXAtt = offsetAtkTemp + UnityEngine.Random.Range(-0.2f, 0.4f);
        bonusAttack = 0;
        base.OnEnable();
        if (!isBoss)
        {
            // Death moves the object to layer 16, so re-enabling puts non-boss enemies back on 12.
            gameObject.layer = 12;
        }
    }

    /// <summary>
    /// EnemyDie posts this event unless it is EventID.None.
    /// </summary>
    public EventID typeEventWhenDie;

    public void BuffDamage(float time, float ratio)
    {
        // ratio is a percentage of attackStart: attackStart 20 with ratio 50 gives bonusAttack 10,
        // until the delayed call after time seconds clears it.
        bonusAttack = attackStart * ratio / 100f;

        GameObject textDamageBonus = GameManager.Ins.prefabControl.txtBuff.Spawn(posShowLostHp.position);
        // The floating text rises 0.5 units over 2 s and is then recycled.
        textDamageBonus.transform.DOMoveY(0.5f, 2).SetRelative().OnComplete(() =>
        {
            textDamageBonus.gameObject.Recycle();
        });
        this.StartDelayMethod(time, () =>
        {
            bonusAttack = 0;
        });
    }

    /// <summary>
    /// Base speedBonus, captured the same way as offsetAtkTemp.
    /// </summary>
    private float speedBonusTemp;
    protected float attackLevel;

    protected int level;
    protected bool isShocked;

    /// <summary>
    /// Counts hits that get past the falling check. MovementAndAttack compares it with maxHit, and
    /// ReSetCountHit clears it 2 s after a retreat starts.
    /// </summary>
    protected int countHit;

    /// <summary>
    /// Blocks MovementAndAttack and is cleared only in OnDisable.
    /// </summary>
    protected bool cantMove;
    protected bool isHide;
    /// <summary>
    /// Holds canStart false for 0.6 s after Init so a new enemy neither moves nor takes damage
    /// right away. It also fills rib if it is missing.
    /// </summary>
    public IEnumerator Appear()
    {
        canStart = false;
        if (rib == null)
        {
            rib = GetComponent<Rigidbody2D>();
        }
        yield return new WaitForSeconds(0.6f);
        canStart = true;
    }

    public void UpdateBarHeal()
    {
        // Restarting the string-started coroutine keeps the bar visible for 2 s after the latest
        // hit.
        StopCoroutine("IUpdateBarHeal");
        StartCoroutine("IUpdateBarHeal");
        // The bar clips to the hp fraction, so currentHP 30 of 120 leaves 0.25 shown.
        barHeal._ClipRight = currentHP / hp;
        if (currentHP <= 0)
        {
            // This runs after the coroutine has already shown the bar before its first yield, so a
            // dead enemy's bar ends up hidden.
            parentHeal.SetActive(false);
        }
    }

    private IEnumerator IUpdateBarHeal()
    {
        parentHeal.SetActive(true);
        yield return new WaitForSeconds(2);
        parentHeal.SetActive(false);
    }

    public float GetDistance()
    {
        // Full 2D distance, so unlike MovementAndAttack it includes the vertical gap.
        return Vector2.Distance(target.position, transform.position);
    }

    /// <summary>
    /// A 0 for attack1 or hp1 means the value comes from level. Miniboss adds 10% and Survival mode
    /// then adds ratioDamageSurvival percent on top, so hp 200 becomes 220, and then 330 with a
    /// ratio of 50.
    /// </summary>
    public virtual void Init(int level, EnemyType type, float attack1 = 0, float hp1 = 0, bool isMiniboss = false)
    {       
        this.level = level;
        MoveDir.x = 0;
        if (speedBonusTemp == 0)
        {
            speedBonusTemp = speedBonus;
        }

        speedBonus = speedBonusTemp + UnityEngine.Random.Range(-0.2f, 0.2f);
        attackLevel = attack1 == 0 ? GameManager.GetDamage(level, attackStart) : attack1;
        hp = hp1 == 0 ? GameManager.GetHp(level, hpStart) : hp1;
        if (isMiniboss)
        {
            attackLevel = attackLevel + attackLevel * 10 / 100;
            hp = hp + hp * 10 / 100;
        }

        attack = attackLevel;
        StartCoroutine(Appear());
        // Half the time the coin drop is 1 to 3 (the int Range excludes 4), otherwise 0.
        if (UnityEngine.Random.value > 0.5f)
        {
            coinDrop = UnityEngine.Random.Range(1, 4);
        }
        else
        {
            coinDrop = 0;
        }

        currentHP = hp;
        enemyType = type;
        isAttacking = false;
        isDead = false;
        isDamage = false;
        isFall = false;
        barHeal._ClipRight = 1;
        parentHeal.SetActive(false);

        if (ani == null)
        {
            ani = GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        }

        playerControl = GameManager.Ins.spawnManager.playerControl;
        if (playerControl == null)
        {
            playerControl = GameManager.Ins.spawnManager.playerControl;
        }

        for (int i = 0; i < mesh.materials.Length; i++)
        {
            mesh.materials[i].shader = shader[1];
        }

        // Resets alpha to fully opaque in case it was left lowered by an earlier flash.
        ani.skeleton.SetColor(new Color(1, 1, 1, 1));
        SetAnimation(aniNormal, true);
        if(MapControl.Ins.modeGame == ModeGame.Servival)
        {
            hp = hp + hp * GameManager.Ins.spawnManager.ratioDamageSurvival / 100;
            currentHP = hp;

            attack = attack + attack * GameManager.Ins.spawnManager.ratioDamageSurvival / 100;
        }
    }

    private IEnumerator AnimateColorStart(float time = 0.15f)
    {
        int count = 0;
        mesh.material.shader = shader[1];
        while (count < 4)
        {
            count++;
            ani.skeleton.SetColor(new Color(1, 1, 1, 0));
            yield return new WaitForSeconds(time);
            ani.skeleton.SetColor(new Color(1, 1, 1, 1));
            yield return new WaitForSeconds(time);
        }
    }

    /// <summary>
    /// Drop range by tier: boss first, then special, then normal.
    /// </summary>
    public Vector2 GetRangeDropCoin()
    {
        if (isBoss)
            return new Vector2(10, 20);
        else if (isSpecial)
            return new Vector2(5, 10);
        else
            return new Vector2(3, 5);
    }

    protected override void Start()
    {
        if(ani == null)
        {
            ani = GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        }

        base.Start();
    }

    /// <summary>
    /// Left empty here. Subclasses such as EnemyShoot react to clip completions.
    /// </summary>
    protected override void State_Complete(Spine.TrackEntry trackEntry)
    {
    }

    public override void UpdateMe1()
    {
       
    }

    /// <summary>
    /// MoveDir is scaled in place to this frame's displacement before Translate, and it is applied
    /// only when no blocking state is set.
    /// </summary>
    protected virtual void Move()
    {
        if (isDead || isShocked || isFall || isHiting || !canStart || isHide) return;
        if (isFly)
        {
            if (MoveDir.x != 0 || MoveDir.y != 0)
            {
                SetAnimation(aniRun, true);
            }
            MoveDir.y *= moveSpeed2 * Time.deltaTime;
            MoveDir.x *= moveSpeed2 * Time.deltaTime;
        }
        else
        {
            if (MoveDir.x != 0)
            {
                SetAnimation(aniRun, true);
            }
            MoveDir.x *= moveSpeed2 * Time.deltaTime;
        }

        MoveDir.x *= speedBonus;
        if (canStart)
            transform.Translate(MoveDir);
    }

    /// <summary>
    /// Both directions pass the same value, and only the facing differs, so the resulting direction
    /// depends on the flip.
    /// </summary>
    protected virtual void RunToTheLeft(float value = -1.2f)
    {
        FlipCharacter(false);
        MoveHorizontal(value);
    }

    protected virtual void RunToTheRight(float value = -1.2f)
    {
        FlipCharacter(true);
        MoveHorizontal(value);
    }

    /// <summary>
    /// These set rotation and isFlipChar directly without the change check that EnemyShoot's
    /// FlipCharacter does.
    /// </summary>
    protected void FlipEnemy()
    {
        isFlipChar = false;
        transform.localRotation = Config.flipCharacter;
    }

    public void FlipCharacterAsDefault()
    {
        isFlipChar = true;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Runs away from the target: when the target is to the left it runs right.
    /// </summary>
    protected virtual void MoveFarPlayer()
    {
        if (target.position.x < transform.position.x)
        {
            RunToTheRight(-1.2f);
        }
        else
        {
            RunToTheLeft(-1.2f);
        }
    }

    /// <summary>
    /// moveSpeed2 serves here as the tween duration in seconds. Other tweens are killed first, and
    /// callback must not be null.
    /// </summary>
    protected void MoveDown(float distance, UnityEngine.Events.UnityAction callback)
    {
        transform.DOKill();
        transform.DOMoveY(-distance, moveSpeed2).SetRelative().OnComplete(() =>
        {
            callback.Invoke();
        });
    }

    /// <summary>
    /// Compares offsetXAtt against the enemy's world x and steps by 0.5 toward it. When the two are
    /// equal, nothing happens.
    /// </summary>
    protected virtual void MoveToPosBack()
    {
        if (offsetXAtt < transform.position.x)
        {
            FlipEnemy();
            MoveHorizontal(0.5f);
        }
        else if (offsetXAtt > transform.position.x)
        {
            FlipCharacterAsDefault();
            MoveHorizontal(0.5f);
        };
    }

    /// <summary>
    /// With the offset, the enemy stays put inside the band around the target. With target x 0,
    /// offset 1.5 and the enemy at 2, it runs left; at 1, it does nothing.
    /// </summary>
    protected virtual void RunToPlayer(float value = -1.2f, bool ignoreOffset = false)
    {
        if(!ignoreOffset)
        {
            if (target.position.x + offsetXAtt < transform.position.x)
            {
                RunToTheLeft(value);
            }
            else if (target.position.x - offsetXAtt > transform.position.x)
            {
                RunToTheRight(value);
            }
        }
        else
        {
            if (target.position.x < transform.position.x)
            {
                RunToTheLeft(value);
            }
            else
            {
                RunToTheRight(value);
            }
        }
    }

    /// <summary>
    /// No dead band here: it stands still only at an exactly equal x.
    /// </summary>
    protected virtual void MoveToPlayer()
    {
        if (target.position.x < transform.position.x)
        {
            RunToTheLeft(-0.5f);
        }
        else if (target.position.x > transform.position.x)
        {
            RunToTheRight(-0.5f);
        }
    }

    protected virtual void EnemyDie()
    {
        EventDispatcher.Instance.PostEvent(EventID.Quest, TypeQuest.breaker1);
        transform.DOKill();
        rib.velocity = Vector2.zero;
        if (typeEventWhenDie != EventID.None)
        {
            EventDispatcher.Instance.PostEvent(typeEventWhenDie);
        }

        // Started on GameManager, so the StopAllCoroutines in this object's OnDisable does not cut
        // it short.
        GameManager.Ins.StartCoroutine(AnimateColorDie());
    }

    private IEnumerator AnimateColorDie(float time = 0.25f)
    {
        int count = 0;
        mesh.material.shader = shader[1];
        while (count < 3)
        {
            count++;
            ani.skeleton.SetColor(new Color(1, 1, 1, 0));
            yield return new WaitForSeconds(time);
            ani.skeleton.SetColor(new Color(1, 1, 1, 1));
            yield return new WaitForSeconds(time);
        }
        // Three fades of 0.25 s each, so recycling happens 1.5 s after EnemyDie.
        this.gameObject.Recycle();
    }

    public override void TakeDamage(DamageAttack damageValue)
    {
        if (isDead || !canStart)
        {
            return;
        }

        try
        {
            // StartCoroutine throws on an inactive object. The check avoids that, and any other
            // exception is discarded.
            if (gameObject.activeInHierarchy)
                StartCoroutine(OnTakeDamage(damageValue));
        }
        catch { }
    }

    public void GetHurtColor()
    {
        
        // Spawns blood at posBlood and then flashes shader 0 for 0.2 s.
        var blood = GameManager.Ins.prefabControl.ememyBlood.Spawn(posBlood.position);
        blood.transform.localScale = new Vector3(1, 1, 1);
        StopCoroutine(AnimateColorHit());
        StartCoroutine(AnimateColorHit());
    }

    private IEnumerator AnimateColorHit()
    {
        for (int i = 0; i < mesh.materials.Length; i++)
        {
            mesh.materials[i].shader = shader[0];
        }
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < mesh.materials.Length; i++)
        {
            mesh.materials[i].shader = shader[1];
        }
    }

    /// <summary>
    /// The parameter is ignored and bonusAttack is used in its place. The result is tagged with
    /// this enemy so a hit can be traced back to it.
    /// </summary>
    public override DamageAttack GetDamageAttack(float bonusDamge = 0)
    {
        DamageAttack temp = base.GetDamageAttack(bonusAttack);
        temp.characterController = this;
        return temp;
    }

    /// <summary>
    /// A falling enemy ignores hits entirely, with no damage. Otherwise the reaction is chosen in
    /// order: fall, then push-back, then a plain hit.
    /// </summary>
    protected virtual IEnumerator OnTakeDamage(DamageAttack damageValue)
    {
        if (isFall)
        {
            yield break;
        }
        countHit++;
        GetHurtColor();
        if(!damageValue.isSkill)
            GameManager.Ins.uiGamePlay.UpdateComboHit();
        if (damageValue.isFall && !notTakeHit)
        {
            // Only one knockdown at a time, since ResetFall clears isFall after 1.3 s.
            if (isCanFall && !isFall)
            {
                isFall = true;
                SetAnimation(aniFall, false, false, 0.1f);
                CoroutineResetFall();
                if(!isFly && !isBoss && target != null)
                {
                    if (transform.position.x > target.position.x)
                    {
                        transform.DOMoveX(throwOut.x, 0.2f).SetRelative();
                    }
                    else
                    {
                        transform.DOMoveX(-throwOut.x, 0.2f).SetRelative();
                    }
                }
            }
        }
        else if (damageValue.isPushBack && !notTakeHit)
        {
            if (!isFly && !isBoss)
            {
                rib.velocity = Vector2.zero;
                if (transform.position.x > target.position.x)
                {
                    transform.DOMoveX(velocityPush.x, 0.2f).SetRelative();
                }
                else
                {
                    transform.DOMoveX(-velocityPush.x, 0.2f).SetRelative();
                }
            }
        }
        else
        {
            if (!notTakeHit)
            {
                isHiting = true;
                SetAnimation(aniHit, false, false, 0.1f);
                SoundManager.Ins.PlayClipSingle(TypeClip.enemyHit, 0.6f);
            }
        }

        // isDead and the new currentHP are read after this call.
        base.TakeDamage(damageValue);
        if (damageValue.damage > 0)
        {
            UpdateBarHeal();
            GameManager.Ins.uiGamePlay.EffectLoseHp(damageValue.damage, posShowLostHp.position, damageValue.isCrit);

            if(damageValue.isAddBlood)
            {
                // Life steal: the attacker regains 40% of the damage, so 50 damage gives 20.
                damageValue.characterController.GetComponent<PlayerControl>().AddBlood(damageValue.damage * 40 / 100f);
            }
            if(GameManager.Ins.spawnManager.playerControl.usingBleedEffect)
            {
                // With the player's bleed effect, the player regains 10%, so 50 damage gives 5.
                GameManager.Ins.spawnManager.playerControl.AddBlood(damageValue.damage * 10 / 100f);
            }
        }

        if (effectStun != null)
        {
            if (!notTakeHit)
            {
                if (damageValue.isShock)
                {
                    if (!isShocked)
                    {
                        if (!isDead)
                        {
                            // A stun starts only if none is running and the enemy is alive. The
                            // timer clears it after timeShock seconds.
                            GameManager.Ins.spawnManager.playerControl.isShock = false;
                            isShocked = true;
                            effectStun.SetActive(true);
                        }
                        this.StartDelayMethod(damageValue.timeShock, () =>
                        {
                            effectStun.SetActive(false);
                            isShocked = false;
                        });

                    }

                }
            }
        }

        if (isDead)
        {
            if (!isBoss)
            {
                SoundManager.Ins.PlayClipSingle(TypeClip.enemyDie);
            }

            // From layer 16 on, later triggers find isDead already set through the TakeDamage
            // gate.
            gameObject.layer = 16;
            if (isFly)
            {
                rib.gravityScale = 1;
                rib.drag = 25;
            }
            rib.DOKill();
            GameManager.Ins.spawnManager.ThrowCoinInMap(this);
            SetAnimation(aniDie);
            for (int i = 0; i < triggerAtt.Length; i++)
            {
                if(triggerAtt[i] != null)
                    triggerAtt[i].gameObject.SetActive(false);
            }

            // Posts the same two events as PostEvent. Only the death path and PostEvent send them.
            EventDispatcher.Instance.PostEvent(EventID.LevelUp, exp);
            EventDispatcher.Instance.PostEvent(EventID.SpawnWave, this.gameObject);

            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Ends the enemy without the death animation. The isDead check keeps the events from being
    /// posted twice.
    /// </summary>
    public void PostEvent()
    {
        if (!isDead)
        {
            EventDispatcher.Instance.PostEvent(EventID.LevelUp, exp);
            EventDispatcher.Instance.PostEvent(EventID.SpawnWave, this.gameObject);
            isDead = true;
        }
    }

    protected void CoroutineResetFall()
    {
        StopCoroutine(ResetFall());
        StartCoroutine(ResetFall());
    }

    /// <summary>
    /// Plays the stand-up clip 1 s after the fall, and clears isFall 0.3 s later, so hits are
    /// ignored for 1.3 s in all.
    /// </summary>
    protected IEnumerator ResetFall()
    {
        yield return new WaitForSeconds(1f);
        if (!isDead)
        {
            SetAnimation(aniUp, false, false, 0.1f);
            isAttacking = false;
        }
        yield return new WaitForSeconds(0.3f);

        isFall = false;
    }

    public virtual void AttackTrigger(Collider2D other)
    {
        if (isDead || isHide)
        {
            return;
        }

        // Only colliders tagged "AttackPlayer" count. One without a DamageControllerBase logs a
        // warning and is ignored.
        if (other.CompareTag("AttackPlayer"))
        {
            if (other.GetComponent<DamageControllerBase>() == null)
            {
                Debug.LogWarning("missing damagecontroler");
                return;
            }

            DamageAttack damageValue = other.GetComponent<DamageControllerBase>().GetDamage();

            if (!isReflect)
            {
                TakeDamage(damageValue);
            }
            else
            {
                DamageAttack damageReflect = damageValue;
                // Reflection halves the damage, so 40 comes back as 20 to the attacking character.
                damageReflect.damage = damageReflect.damage / 2;
                other.GetComponent<DamageControllerBase>().characterController.TakeDamage(damageReflect);
            }
        }
    }

    protected IEnumerator ReSetCountHit()
    {
        yield return new WaitForSeconds(2f);
        countHit = 0;
    }

    protected virtual void MovementAndAttack()
    {
        if (currentAnimation == aniNormal)
        {
            isAttacking = false;
            isHiting = false;
        }
        // Returning to idle clears the attack and hit flags before the other gates are checked (a
        // fall cuts the hit clip short, so its end never clears the hit).
        if (isDead || isShocked || isAttacking || isFall || cantMove || isHiting || !canStart) return;

        // Example with offsetXAtt 1.5 and offsetXMoveBack 0.5: a distance of 2 means chase, 1
        // means attack, and 0.3 means retreat only if the enemy can move back and countHit has
        // reached maxHit.
        float distanceValue = Mathf.Abs(transform.position.x - target.position.x);
        if (distanceValue >= offsetXAtt)
        {
            RunToPlayer(-1.2f, true);
            Move();
        }
        else if (distanceValue <= offsetXMoveBack)
        {
            if (canMoveBack && countHit >= maxHit)
            {
                // The 2 s timer for clearing countHit starts with each retreat.
                StopCoroutine(ReSetCountHit());
                StartCoroutine(ReSetCountHit());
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

    protected virtual void Attack()
    {
        // Always turns to face the target, even during the cooldown, when it holds the idle clip.
        if (transform.position.x > target.position.x)
        {
            FlipCharacter(false);
        }
        else
        {
            FlipCharacter(true);
        }

        // With timeAttack 2 and timerAttack 10, the next attack starts once Time.time reaches 12.
        // isAttacking then blocks MovementAndAttack until the clip finishes.
        if (timerAttack + timeAttack <= Time.time)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.enemy1);
            SetAnimation(aniAtt);
            isAttacking = true;
        }
        else
        {
            SetAnimation(aniNormal, true);
        }
    }

    public virtual void Hide(bool hide = true)
    {
        if (hide)
        {
            // While hidden, hits bring no reaction, and AttackTrigger returns early because of
            // isHide.
            isHide = true;
            mesh.enabled = false;
            notTakeHit = true;
        }
        else
        {
            isHide = false;
            notTakeHit = false;
            mesh.enabled = true;
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        AttackTrigger(other);
    }

    /// <summary>
    /// Resets the flags for reuse by the pool and turns the attack hitboxes off.
    /// </summary>
    protected virtual void OnDisable()
    {
        UnRegister();
        isDead = false;
        isAttacking = false;
        isDamage = false;
        isShock = false;
        isShocked = false;
        cantMove = false;
        isHiting = false;
        isFall = false;
        isSkill = false;
        for (int i = 0; i < triggerAtt.Length; i++)
        {
            if (triggerAtt[i] != null)
            {
                triggerAtt[i].SetActive(false);
            }
        }

        // Undoes the gravity and drag that death gives flying enemies.
        if(isFly && rib != null)
        {
            rib.gravityScale = 0;
            rib.drag = 0;
        }
        // Stops this object's coroutines, invokes and transform tweens.
        StopAllCoroutines();
        CancelInvoke();
        transform.DOKill(false);
    }
}
