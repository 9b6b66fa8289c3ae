/*
 * Drives a PlayerControl as an auto-attacking companion: while enemies remain, it looks for one
 * inside a box around itself and fights it, and otherwise it follows the main player. The target
 * sets the stopping distance, which is offsetXAtk for an enemy and offsetXPlayer (3) for the
 * player. Beyond that distance it runs toward the target. Within it, when the target is an enemy
 * and the character is not already attacking or using a skill, it acts on its own 0.2-second
 * timer; otherwise it only turns to face the target. Update does nothing unless the game is
 * playing. Start sets up AI mode, plays the idle animation and schedules a forced death after 25
 * seconds.
 */
using @extension;
using UnityEngine;

public class PlayerAIAutoAtk : MonoBehaviour
{
    public float offsetXAtk = 1;
    float offsetXPlayer = 3;
    public float cooldownAtk = 0.2f;
    /// <summary>
    /// Size of the box, centred on this object, that is searched on layerEnemy for a target.
    /// </summary>
    public Vector2 sizeBoxCheckTarget;
    public LayerMask layerEnemy;

    private PlayerControl playerControlTemp;
    private Transform target;
    private float offsetTemp;
    private bool canAttack;
    private PlayerControl playerMainTemp;
    private bool isSkill;
    private float timerAtk, timerSkill;
    private float timerWaitMove;
    private bool isCheckTarget;

    private PlayerControl playerControl
    {
        get
        {
            if (playerControlTemp == null)
            {
                playerControlTemp = GetComponent<PlayerControl>();
            }
            return playerControlTemp;
        }
    }
    public PlayerControl playerMain
    {
        get
        {
            if (target == null)
            {
                target = GameManager.Ins.spawnManager.playerControl.transform;
            }
            if (playerMainTemp == null)
            {
                playerMainTemp = target.GetComponent<PlayerControl>();
            }
            return playerMainTemp;
        }

    }

    void Start()
    {
        Invoke(nameof(SetTimeDie), 25);
        playerControl.InitAI();
        playerControl.SetAnimation(playerControl.aniNormal, true, true, 0.1f);
    }

    void SetTimeDie()
    {
        playerControl.SetDie();
        playerControl.SetAnimation(playerControl.aniNormal, true, false, 0.1f);
    }

    void Update()
    {
        if (GameManager.Ins.gameState != GameState.playing)
            return;
        if (playerControl.isDead || playerControl.isShocked || playerControl.isCatching)
        {
            return;
        }
        MovementAndAttack();
        playerControl.UpdateSkill();
    }

    protected void MovementAndAttack()
    {
        if (GameManager.Ins.spawnManager.countEnemy > 0)
        {
            // OverlapBox returns a single collider, so only one enemy in the box is considered as
            // the target.
            Collider2D enemy = Physics2D.OverlapBox(transform.position, sizeBoxCheckTarget, 0, layerEnemy);
            if (enemy != null)
            {
                target = enemy.transform;
                canAttack = true;
                offsetTemp = offsetXAtk;
            }
            else
            {
                target = GameManager.Ins.spawnManager.playerControl.transform;
                canAttack = false;
                offsetTemp = offsetXPlayer;
            }
        }
        else
        {
            target = GameManager.Ins.spawnManager.playerControl.transform;
            canAttack = false;
            offsetTemp = offsetXPlayer;
        }

        // Movement is called every frame before the distance check, whichever branch follows.
        playerControl.Movement();
        float distane = Mathf.Abs(transform.position.x - target.position.x);
        if (distane >= offsetTemp)
        {
            RunToPlayer(-1.2f, true);
            isCheckTarget = true;
        }
        else if(canAttack)
        {
            if (playerControl.isAttacking || playerControl.isSkill)
            {
                return;
            }
            // The cooldown runs from this script's own timerAtk, which is set before acting. After
            // an action at t = 10.0, the next one is allowed once Time.time passes 10.2. Half the
            // actions attack, and the other half use a skill index from 0 to 3.
            if (timerAtk + cooldownAtk < Time.time)
            {
                timerAtk = Time.time;
                if (Random.value > 0.5f)
                {
                    Attack();
                }
                else
                {
                    playerControl.UseSkill(Random.Range(0, 4));
                }
            }
            else
            {
                // Passing 0 turns the character to face the target with a zero horizontal value
                // while it waits.
                RunToPlayer(0, true);
            }
        }
        else
        {
            RunToPlayer(0, true);
        }
    }
    void Attack()
    {
        int rand = Random.Range(1, 5);
        for (int i = 0; i < rand; i++)
        {
            playerControl.NormalAttack();
        }
    }

    protected virtual void RunToPlayer(float value = -1.2f, bool ignoreOffset = false)
    {
        if (!ignoreOffset)
        {
            if (transform.position.x + offsetXAtk < target.position.x)
            {
                RunToTheLeft(value);
            }
            else if (transform.position.x - offsetXAtk > target.position.x)
            {
                RunToTheRight(value);
            }
        }
        else
        {
            if (target.position.x > transform.position.x)
            {
                RunToTheLeft(value);
            }
            else
            {
                RunToTheRight(value);
            }
        }
    }

    private void RunToTheLeft(float value = -1.2f)
    {
        playerControl.FlipCharacter(false);
        playerControl.MoveHorizontal(value);
    }

    void RunToTheRight(float value = -1.2f)
    {
        playerControl.FlipCharacter(true);
        playerControl.MoveHorizontal(value);
    }
}
