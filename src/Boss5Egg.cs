/*
 * Runs an egg enemy that Boss5 summons. After Init and SpawnEgg it plays a start animation, then
 * loops an idle animation for one or two seconds. It then plays an end animation whose completion
 * spawns a spider at its position and returns the egg to the pool. Killing the egg first stops the
 * idle timer, drops coins, posts the level-up and wave events and plays a die animation; once that
 * finishes the egg is recycled without a spider.
 */
using System.Collections;
using extension;
using Spine.Unity;
using UnityEngine;

public class Boss5Egg : EnemyCloseFight {
    [SpineAnimation, SerializeField]
    public string aniStart;
    [SpineAnimation, SerializeField]
    public string aniMidle;
    [SpineAnimation, SerializeField]
    public string aniEnd;

    public GameObject objSpider;
    /// <summary>
    /// Overridden with an empty body, so whatever the base class does in it does not run for eggs.
    /// </summary>
    public override void UpdateMe1()
    {
        
    }
    private Coroutine coroutineIdle;

    IEnumerator IIdleLoop() {
        // The integer form of Random.Range excludes its upper bound, so the wait is 1 or 2
        // seconds.
        yield return new WaitForSeconds(Random.Range(1, 3));
        if (!isDead) {
            ani.state.SetEmptyAnimation(0, 0.1f);
            ani.state.SetAnimation(0, aniEnd, false);
        }
    }
    protected override void State_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name == aniStart)
        {
            ani.state.SetEmptyAnimation(0, 0.1f);
            ani.state.SetAnimation(0, aniMidle, true);
            // The handle is kept so a kill can stop the timer before it plays the hatch animation.
            coroutineIdle = StartCoroutine(IIdleLoop());
        }
        else if (trackEntry.Animation.name == aniEnd)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.eSpiderDie);
            GameObject obj = objSpider.Spawn(transform.position);
            // The spider inherits the egg's level and enemy type, and the egg returns to the pool
            // right after.
            obj.GetComponent<EnemyControl>().Init(level, enemyType);
            ObjectPoolExtensions.Recycle(gameObject);
        }
        else if (trackEntry.Animation.name == aniDie)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.eSpiderDie);
            gameObject.Recycle();
        }
    }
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
            if (coroutineIdle != null)
            {
                StopCoroutine(coroutineIdle);
            }
            SoundManager.Ins.PlayClipSingle(TypeClip.enemyDie);
            // Moves the dying egg to layer 16 while the die animation plays.
            gameObject.layer = 16;
            GameManager.Ins.spawnManager.ThrowCoinInMap(this);
            ani.state.SetEmptyAnimation(0, 0);
            ani.state.SetAnimation(0, aniDie, false);
            dorteDex.EventDispatcher.Instance.PostEvent(EventID.LevelUp, exp);
            dorteDex.EventDispatcher.Instance.PostEvent(EventID.SpawnWave, this.gameObject);

            yield return null;
        }
        yield return null;
    }
    
    public override void Init(int level, EnemyType type, float attack1 = 0, float hp1 = 0, bool isMiniboss = false)
    {
        StartCoroutine(Appear());
        
        this.level = level;
        hp = GameManager.GetHp(level, hpStart);
        // Half of the eggs drop 1 to 3 coins, because the integer Random.Range excludes 4; the
        // rest drop none.
        if (UnityEngine.Random.value > 0.5f)
        {
            coinDrop = UnityEngine.Random.Range(1, 4);
        }
        else coinDrop = 0;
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
            ani = GetComponentInChildren<SkeletonAnimation>();
        }

        playerControl = GameManager.Ins.spawnManager.playerControl;
        if (playerControl == null)
        {
            playerControl = GameManager.Ins.spawnManager.playerControl;
        }
        // Resets the tint on reuse: every material gets shader[1] and the skeleton colour returns
        // to opaque white.
        for (int i = 0; i < mesh.materials.Length; i++)
        {
            mesh.materials[i].shader = shader[1];
        }
        ani.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        if (MapControl.Ins.modeGame == ModeGame.Servival)
        {
            // In survival mode HP rises by ratioDamageSurvival percent: 200 HP at a ratio of 50
            // becomes 300.
            hp = hp + hp * GameManager.Ins.spawnManager.ratioDamageSurvival / 100;
            currentHP = hp;
        }
    }
    /// <summary>
    /// Starts the hatching cycle. Call it after Init, because the completion of aniStart drives
    /// everything that follows.
    /// </summary>
    public void SpawnEgg() {
        ani.state.SetEmptyAnimation(0, 0.1f);
        ani.state.SetAnimation(0, aniStart, false);
    }
}
