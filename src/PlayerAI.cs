/*
 * Drives a PlayerControl marked isEnemy against the main player taken from the spawn manager. Each
 * frame, unless the character is dead, shocked, catching or not an enemy, it does one of three
 * things. It attacks or uses a skill once playerControl.timerAtk is at least three seconds old,
 * walks toward the target while it is offsetXAtk or farther away, or otherwise idles. Skill
 * updates run only while the game is playing, but movement runs in any state. Start schedules a
 * forced death 25 seconds later.
 */
using @extension;
using UnityEngine;

public class PlayerAI : MonoBehaviour
{
    public float offsetXAtk = 1;
    
    private PlayerControl playerControlTemp;
    private Transform target;
    private PlayerControl playerMainTemp;
    private float cooldownAtk = 3;

    /// <summary>
    /// Looks up the sibling PlayerControl on first use and caches it.
    /// </summary>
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
    /// <summary>
    /// Resolves the target transform and its PlayerControl on demand and caches both.
    /// </summary>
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
    }

    void SetTimeDie()
    {
        playerControl.SetDie();
        playerControl.SetAnimation(playerControl.aniNormal, true, false, 0.1f);
    }

    void Update()
    {
        if (playerControl.isDead || playerControl.isShocked || !playerControl.isEnemy || playerControl.isCatching)
        {
            return;
        }

        MovementAndAttack();

        if (GameManager.Ins.gameState != GameState.playing)
            return;
        playerControl.UpdateSkill();
        
    }

    protected void MovementAndAttack()
    {
        if (target == null)
        {
            target = GameManager.Ins.spawnManager.playerControl.transform;
        }
        float distane = Mathf.Abs(transform.position.x - target.position.x);

        // timerAtk is only read here, so this choice repeats every frame until PlayerControl
        // updates it. About 70% of choices attack; the rest pick a skill index from 0 up to, but
        // not including, the main player's maxSkill.
        if (playerControl.timerAtk + cooldownAtk <= Time.time)
        {
            if (Random.value > 0.3f)
            {
                Attack();
            }
            else
            {
                playerControl.UseSkill(Random.Range(0, playerMain.maxSkill));
            }
        }
        else if (distane >= offsetXAtk)
        {
            RunToPlayer(-1.2f, true);
            playerControl.Movement();
        }
        else
        {
            playerControl.SetAnimation(playerControl.aniNormal, true, false, 0.1f);
        }
    }

    void Attack()
    {
        // The integer Random.Range excludes its upper bound, so one frame makes 1 to 4
        // NormalAttack calls.
        int rand = Random.Range(1, 5);
        for (int i = 0; i < rand; i++)
        {
            playerControl.NormalAttack();
        }
    }

    /// <summary>
    /// Without ignoreOffset, nothing happens while the target is within offsetXAtk. For example,
    /// with offsetXAtk 1, this object at 0 and the target at 0.5, neither branch runs.
    /// </summary>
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
