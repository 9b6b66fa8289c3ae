/*
 * A trigger zone that recycles root-level objects entering it; any EnemyControl on the object
 * first posts its event, and colliders on child objects are ignored.
 */
using UnityEngine;

public class BoundDestroy : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other != null && other.transform.parent == null)
        {
            if (other.GetComponent<EnemyControl>() != null)
            {
                other.GetComponent<EnemyControl>().PostEvent();
            }
            other.gameObject.Recycle();
        }
    }
}
