/*
 * Holds the shared combat and animation state for a character: stats such as hp, attack and crit
 * values, flags describing the current hit, and the Spine skeleton and Rigidbody2D references.
 * OnEnable resets facing and refills currentHP from hp. Start caches the Rigidbody2D and hooks the
 * virtual Spine Complete and Event handlers, which subclasses override. GetDamageAttack packs the
 * attacker's current flags into a DamageAttack, and the target's TakeDamage subtracts that damage
 * from its own currentHP.
 */
using Spine.Unity;
using UnityEngine;

public class BaseCharacterController : OverridableMonoBehaviour
{
    public TypeCharacter typeCharacter;

    public float timeShock;

    public float exp;

    public float moveSpeed;

    protected float speed;

    private Transform thisTransform;

    protected string currentAnimation;

    protected string currentSkin;

    public int decreaseSpeed = 20;

    [HideInInspector]
    public Vector2 MoveDir = new Vector2(0f, 0f);

    public bool isDamage { get; set; }

    public bool isDead { get; set; }

    public bool isFlipChar { get; set; }

    public bool isAttacking { get; set; }

    public bool isSkill { get; set; }

    public bool isDamageFall { get; set; }

    public bool isDamagePush { get; set; }

    public bool isAddBlood { get; set; }

    public bool isShock { get; set; }

    public float hp { get; set; }

    public float currentHP { get; set; }

    public float attack { get; set; }

    public float critRate { get; set; }

    public float critHit { get; set; }

    public bool isCrit { get; set; }

    public float attackMagic { get; set; }

    public bool isCanHurt { get; set; }

    public SkeletonAnimation ani { get; set; }

    public Rigidbody2D rib { get; set; }

    /// <summary>
    /// Hides Component.transform with a cached lookup, so base.transform is fetched only on first
    /// access.
    /// </summary>
    public new Transform transform
    {
        get
        {
            if (thisTransform == null)
            {
                thisTransform = base.transform;
            }
            return thisTransform;
        }
    }

    protected virtual void OnEnable()
    {
        isFlipChar = false;
        // Clears any flip left from before the object was disabled, so the rotation matches
        // isFlipChar being false.
        transform.localRotation = Quaternion.identity;
        // Refills health on every enable, so hp must already be set before the object is enabled.
        currentHP = hp;
    }

    protected virtual void Start()
    {
        rib = GetComponent<Rigidbody2D>();
        // ani must be assigned before Start runs, since both subscriptions read ani.state.
        ani.state.Complete += State_Complete;
        ani.state.Event += State_Event;
    }

    protected virtual void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
    }

    protected virtual void State_Complete(Spine.TrackEntry trackEntry)
    {
    }

    protected virtual void Update()
    {
    }

    public virtual void MoveHorizontal(float x)
    {
        MoveDir.x = x;
        // speed takes the signed input as is, and y is zeroed, so this only ever produces a
        // horizontal direction.
        speed = x;
        MoveDir.y = 0f;
    }

    public virtual void FlipCharacter(bool _left = false)
    {
        // The rotation changes only when the requested side differs from the current one, so
        // repeated calls for the same side do nothing.
        if (_left != isFlipChar)
        {
            isFlipChar = _left;
            if (_left)
            {
                transform.localRotation = Config.flipCharacter;
            }
            else
            {
                transform.localRotation = Quaternion.identity;
            }
        }
    }

    public virtual DamageAttack GetDamageAttack(float bonusDamage = 0f)
    {
        DamageAttack result = default(DamageAttack);
        result.isSkill = isSkill;
        // Skill hits use attackMagic alone and ignore bonusDamage, while normal hits add
        // bonusDamage to attack.
        if (isSkill)
        {
            result.damage = attackMagic;
        }
        else
        {
            result.damage = attack + bonusDamage;
        }
        result.isCrit = isCrit;
        result.isFall = isDamageFall;
        result.isPushBack = isDamagePush;
        result.isAddBlood = isAddBlood;
        result.isShock = isShock;
        result.timeShock = timeShock;
        return result;
    }

    public virtual void TakeDamage(DamageAttack damageValue)
    {
        // A hit that brings HP to zero or below clamps currentHP to 0 and sets isDead. For
        // example, 25 HP hit for 30 gives 0 and dead, and 25 hit for 10 leaves 15.
        if (currentHP - damageValue.damage <= 0f)
        {
            currentHP = 0f;
            isDead = true;
        }
        else
        {
            currentHP -= damageValue.damage;
        }
    }

    public float GetPercentHp()
    {
        float num = currentHP / hp;
        // Rounds the ratio up to two decimals. For example, currentHP 37 of hp 120 gives 0.3083;
        // times 100 is 30.83, the ceiling is 31, and 0.31 is returned.
        return (float)Mathf.CeilToInt(num * 100f) / 100f;
    }

    public virtual void SetAnimation(string nameAni, bool loop, bool isMix = false, float timeMix = 0.1f)
    {
        // A request for the animation already playing is ignored, so a looping clip is not
        // restarted on every call.
        if (nameAni == null || ani == null || currentAnimation == nameAni)
        {
            return;
        }
        if (!isMix)
        {
            // Without mixing, the tracks are cleared and the new clip starts abruptly. With
            // mixing, the old track stays so it can blend over timeMix seconds.
            ani.state.ClearTracks();
            ani.state.SetAnimation(0, nameAni, loop);
        }
        else
        {
            Spine.TrackEntry trackEntry = ani.state.SetAnimation(0, nameAni, loop);
            trackEntry.mixDuration = timeMix;
        }
        currentAnimation = nameAni;
    }

    public virtual void SetAnimation(string nameAni)
    {
        // Unlike the overload above, this one does not skip the current animation, so it always
        // restarts the clip once, without looping.
        if (nameAni != null && !(ani == null))
        {
            ani.state.ClearTracks();
            ani.state.SetAnimation(0, nameAni, loop: false);
            currentAnimation = nameAni;
        }
    }

    protected virtual void SetSkin(string skin)
    {
        if (ani == null)
        {
            // ani is looked up lazily here, so SetSkin can run before ani has been assigned
            // elsewhere.
            ani = GetComponentInChildren<SkeletonAnimation>();
        }
        if (skin != null && !(currentSkin == skin))
        {
            ani.skeleton.SetSkin(skin);
            // Resetting the slots to the setup pose applies the new skin's attachments to the
            // skeleton.
            ani.skeleton.SetSlotsToSetupPose();
            currentSkin = skin;
        }
    }
}
