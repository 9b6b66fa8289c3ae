/*
 * Latches on the first collider to enter after enable. If that collider is a player not already
 * being caught, it catches the player for 1.5 and spawns a catchPlayer object there, running its
 * catch chain with no callback.
 */
using extension;
using UnityEngine;

public class Boss5Trigger : MonoBehaviour
{
    public GameObject catchPlayer;
    public Transform parent;
    private bool isTrigger;

    void OnEnable()
    {
        isTrigger = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!isTrigger)
        {
            // The latch is set before the tag check, so a non-player entering first uses up the
            // trigger until the next enable.
            isTrigger = true;
            if (other.gameObject.tag == "Player" && !other.GetComponent<PlayerControl>().isCatching)
            {
                other.GetComponent<PlayerControl>().Catch(1.5f);
                var silk = catchPlayer.Spawn(other.transform.position);
                silk.GetComponent<Boss5Skill>().CatchPlayer(null);
            }
        }
    }
}
