/*
 * Drives a melee enemy with two moves: a close attack, and a slide skill picked by a coin flip
 * while the enemy is out of range. MovementAndAttack chooses between walking, Attack and Skill.
 * The chosen move sets isAttacking and an animation. State_Complete then moves the animation chain
 * forward and clears isAttacking when the move ends. Skill chains aniSkill1, a timed aniSkill2
 * loop, then aniSkill3 with a tweened slide while triggerAtt[1] is active. The attack value is
 * switched between attackLevel and attackSkillLevel before each move.
 */
using DG.Tweening;
using Spine;
using UnityEngine;
using @extension;
using Spine.Unity;

public class Enemy4 : EnemyCloseFight
{
    [SpineAnimation]
    public string aniSkill1;

    [SpineAnimation]
    public string aniSkill2;

    [SpineAnimation]
    public string aniSkill3;

    [SpineAnimation]
    public string aniSkill4;

    public GameObject txtSkill;

    /// <summary>
    /// Seconds the looping aniSkill2 wind-up plays before the slide starts.
    /// </summary>
    public float timeSkill2 = 2f;

    /// <summary>
    /// The slide covers offsetScroll units in timeScroll seconds at constant speed; with the
    /// defaults that is 9 units in 5 s, 1.8 units per second.
    /// </summary>
    public float offsetScroll = 9f;

    public float timeScroll = 5f;

    /// <summary>
    /// Minimum seconds between skill starts, counted from when Skill was last chosen.
    /// </summary>
    public float cooldownSkill = 3f;

    private bool isSkill2;

    public float attackSkill;

    private float attackSkillLevel;

    private float timerSkill;

    /// <summary>
    /// Latch that lets MovementAndAttack draw one new randValue; it starts false, so randValue
    /// stays 0 and the enemy only walks in until an Attack or a finished slide sets it.
    /// </summary>
    private bool canRandom;

    private float randValue;

    /// <summary>
    /// Derives the skill damage from the level; a miniboss then gets 10% more skill damage and
    /// health, e.g. 200 skill damage becomes 220 and 1000 hp becomes 1100. All attack triggers
    /// start disabled.
    /// </summary>
    public override void Init(int level, EnemyType type, float attack1 = 0f, float hp1 = 0f, bool isMiniboss = false)
    {
        base.Init(level, type, attack1, hp1, isMiniboss);
        attackSkillLevel = GameManager.GetDamage(level, attackSkill);
        if (isMiniboss)
        {
            attackSkillLevel += attackSkillLevel * 10f / 100f;
            hp += hp * 10f / 100f;
        }
        for (int i = 0; i < triggerAtt.Length; i++)
        {
            if (triggerAtt[i] != null)
            {
                triggerAtt[i].SetActive(value: false);
            }
        }
    }

    /// <summary>
    /// Moves each action forward once its animation ends, matching the completed entry by animation
    /// name.
    /// </summary>
    protected override void State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name.Equals(aniAtt))
        {
            if (!isDead)
            {
                triggerAtt[0].SetActive(value: false);
                triggerAtt[1].SetActive(value: false);
                // The attack cooldown counts from the end of the swing, not its start.
                timerAttack = Time.time;
                if (!isDead)
                {
                    SetAnimation(aniNormal, loop: true);
                }
                isAttacking = false;
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill1))
        {
            if (!isDead)
            {
                SetAnimation(aniSkill2, loop: true);
                // The slide begins after timeSkill2 seconds, unless the enemy died in the
                // meantime.
                this.StartDelayMethod(timeSkill2, delegate
                {
                    if (!isDead)
                    {
                        triggerAtt[1].SetActive(value: true);
                        SetAnimation(aniSkill3);
                        // A quaternion y of 0 means no turn about the Y axis; that facing slides
                        // toward negative x, the turned facing toward positive x.
                        if (transform.localRotation.y == 0f)
                        {
                            transform.DOMoveX(0f - offsetScroll, timeScroll).SetRelative().SetEase(Ease.Linear)
                                .OnComplete(delegate
                                {
                                    triggerAtt[1].SetActive(value: false);
                                    canRandom = true;
                                    timerAttack = Time.time;
                                    if (!isDead)
                                    {
                                        SetAnimation(aniNormal, loop: true);
                                    }
                                    isAttacking = false;
                                    notTakeHit = false;
                                });
                        }
                        else
                        {
                            transform.DOMoveX(offsetScroll, timeScroll).SetEase(Ease.Linear).SetRelative()
                                .OnComplete(delegate
                                {
                                    triggerAtt[1].SetActive(value: false);
                                    canRandom = true;
                                    timerAttack = Time.time;
                                    if (!isDead)
                                    {
                                        SetAnimation(aniNormal, loop: true);
                                    }
                                    isAttacking = false;
                                    notTakeHit = false;
                                });
                        }
                    }
                });
            }
        }
        else if (trackEntry.Animation.name.Equals(aniSkill3))
        {
            if (!isDead)
            {
                // Loops aniSkill4 until the slide tween's completion switches to idle.
                SetAnimation(aniSkill4, loop: true);
            }
        }
        else if (trackEntry.Animation.name.Equals(aniUp))
        {
            if (!isDead)
            {
                SetAnimation(aniNormal, loop: true);
            }
            triggerAtt[0].SetActive(value: false);
            triggerAtt[1].SetActive(value: false);
        }
        else if (trackEntry.Animation.name.Equals(aniHit))
        {
            // A hit reaction interrupts any move, so every trigger is shut and all action flags
            // are cleared.
            for (int i = 0; i < triggerAtt.Length; i++)
            {
                if (triggerAtt[i] != null)
                {
                    triggerAtt[i].SetActive(value: false);
                }
                timerAttack = Time.time;
            }
            isHiting = false;
            isAttacking = false;
            cantMove = false;
            notTakeHit = false;
            if (!isDead)
            {
                SetAnimation(aniNormal, loop: true);
            }
        }
    }

    protected override void MovementAndAttack()
    {
        // Back in idle, any leftover attack state is cleared, including both triggers.
        if (currentAnimation == aniNormal)
        {
            isAttacking = false;
            isHiting = false;
            triggerAtt[0].SetActive(value: false);
            triggerAtt[1].SetActive(value: false);
        }
        if (isDamage || isShocked || isDead || isAttacking || isFall)
        {
            return;
        }
        float num = Mathf.Abs(base.transform.position.x - target.position.x);
        if (num >= offsetXAtt)
        {
            // randValue is drawn once per move, not once per call, so the walk-or-skill choice
            // stays fixed until canRandom is set again.
            if (canRandom)
            {
                randValue = Random.value;
                canRandom = false;
            }
            // Below 0.5 the enemy walks in. Otherwise it uses the skill once timerSkill +
            // cooldownSkill has passed, and walks in until then. For example, a last skill at 10 s
            // with a cooldown of 3 s allows the next one at 13 s.
            if (randValue < 0.5f)
            {
                RunToPlayer(-1.2f);
                base.Move();
            }
            else if (timerSkill + cooldownSkill <= Time.time)
            {
                timerSkill = Time.time;
                Skill();
            }
            else
            {
                RunToPlayer(-1.2f);
                base.Move();
            }
        }
        else
        {
            // Within offsetXAtt on x, the close attack takes over.
            Attack();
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
        // For example, a swing that ends at 20 s with timeAttack 2 allows the next at 22 s; before
        // that the enemy idles facing the target.
        if (timerAttack + timeAttack <= Time.time)
        {
            attack = attackLevel;
            // Starting a close attack also allows a fresh skill roll.
            canRandom = true;
            if (!isDead)
            {
                SetAnimation(aniAtt);
            }
            isAttacking = true;
        }
        else if (!isDead)
        {
            SetAnimation(aniNormal, loop: true);
        }
    }

    protected void Skill()
    {
        if (base.transform.position.x > target.position.x)
        {
            FlipCharacter(_left: false);
        }
        else
        {
            FlipCharacter(_left: true);
        }
        // Shows the txtSkill marker 0.77 units above the health text point.
        txtSkill.Spawn(posShowLostHp.position + new Vector3(0f, 0.77f, 0f));
        attack = attackSkillLevel;
        // notTakeHit stays set for the whole skill and is cleared when the slide tween completes
        // or a hit reaction ends.
        notTakeHit = true;
        if (!isDead)
        {
            SetAnimation(aniSkill1);
        }
        isAttacking = true;
    }
}
