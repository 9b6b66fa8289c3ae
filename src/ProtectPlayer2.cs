/*
 * When a collider on layer 17 enters, spawns the effect at its position and recycles it if it is
 * tagged "AttackEnemy" and has no parent.
 */
using UnityEngine;

public class ProtectPlayer2 : MonoBehaviour
{
    public GameObject effect;
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.layer == 17)
        {
            effect.Spawn(other.transform.position);
            if(other.gameObject.CompareTag("AttackEnemy") && other.transform.parent == null)
            {
                other.gameObject.Recycle();    
            }
        }
    }
}
