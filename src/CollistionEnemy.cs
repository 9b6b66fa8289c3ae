/*
 * Recycles any collider tagged AttackPlayer as soon as it enters this object's trigger.
 */
using extension;

using UnityEngine;

public class CollistionEnemy : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("AttackPlayer"))
        {
            other.Recycle();
        }
    }
}
