/*
 * Each frame while the game is playing, turns on-screen and keyboard input into movement, attacks,
 * five skills and dash on the PlayerControl attached to this object. All input is skipped while
 * the player is dead, shocked, dashing, catching or flagged as enemy. Attack timing uses press and
 * release times to decide repeats and when the combo may reset.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{

    float lastTimeAttackButtonPress = 0;
    float lastTimeAttackDown = 0;
    PlayerControl playerControl;

	
	void Start () {
        playerControl = GetComponent<PlayerControl>();
	}

    /// <summary>
    /// Earliest time the next held-button attack may fire.
    /// </summary>
    float timer;
	void Update () {
        if(GameManager.Ins.gameState != GameState.playing)
            return;

        if(playerControl.isDead || playerControl.isShocked || playerControl.isEnemy || playerControl.isDash || playerControl.isCatching)
            return;


        InputMove();
        InputAttack();

        if( ETCInput.GetButtonDown("Skill1"))
        {
            playerControl.UseSkill(0);
        }

        if (ETCInput.GetButtonDown("Skill2"))
        {
            playerControl.UseSkill(1);
        }

        if (ETCInput.GetButtonDown("Skill3"))
        {
            playerControl.UseSkill(2);
        }

        if (ETCInput.GetButtonDown("Skill4"))
        {
            playerControl.UseSkill(3);
        }

        if (ETCInput.GetButtonDown("Skill5"))
        {
            playerControl.UseSkill(4);
        }

        if (ETCInput.GetButtonDown("Dash"))
        {
            playerControl.Dash();
        }
	}

    void InputMove()
    {
        if (ETCInput.GetButton("MoveLeft") || Input.GetKey(KeyCode.A)
            || ETCInput.GetButton("MoveRight") || Input.GetKey(KeyCode.D))
        {
            // When both directions are held, both calls run, left first and then right.
            if (ETCInput.GetButton("MoveLeft") || Input.GetKey(KeyCode.A))
                playerControl.MoveHorizontal(-1);
            if (ETCInput.GetButton("MoveRight") || Input.GetKey(KeyCode.D))
                playerControl.MoveHorizontal(1);
        }
        else
            playerControl.MoveHorizontal(0);


    }

    void InputAttack()
    {
        // When more than 0.7 s have passed since the last release, PlayerControl may reset the
        // combo.
        if(Time.time - lastTimeAttackDown > 0.7f)
        {
            playerControl.canResetCombo = true;
        }

        if (ETCInput.GetButtonDown("Attack"))
        {
            // A press within 0.5 s of the last release attacks at once. A later press does nothing
            // this frame and attacks on a later frame through the held branch.
            if(Time.time - lastTimeAttackButtonPress < 0.5f)
            {
                playerControl.NormalAttack();
                return;
            }
        }
        else if (ETCInput.GetButton("Attack"))
        {
            // While the button is held, attacks repeat at most once every 0.1 s.
            if (Time.time >= timer)
            {
                timer = Time.time + 0.1f;

                playerControl.NormalAttack();
            }
        }
        // A release records the time that both the 0.5 s and 0.7 s checks measure from.
        if (ETCInput.GetButtonUp("Attack"))
        {
            playerControl.CheckResetCombo();
            lastTimeAttackButtonPress = Time.time;
            lastTimeAttackDown = Time.time;
        }
    }

}
