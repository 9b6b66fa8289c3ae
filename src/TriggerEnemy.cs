/*
 * Spawns its effect and recycles itself when touched by a collider carrying the tag in tagTarget.
 */
using UnityEngine;

public class TriggerEnemy : MonoBehaviour {
    public string tagTarget;
    public GameObject eff;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == tagTarget)
        {
            eff.Spawn(transform.position);
            gameObject.Recycle();
        }
    }
}
