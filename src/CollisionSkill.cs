/*
 * When a collider on the Enemy layer enters the trigger, spawns a pooled effect at this position.
 * DOTween grows it from 0.15 to 0.3 scale over duration, then the effect goes back to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class CollisionSkill : MonoBehaviour
{
    public GameObject effect;
    public float duration = 0.3f;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer.Equals(LayerMask.NameToLayer("Enemy")))
        {
            GameObject clone = ObjectPoolExtensions.Spawn(effect, transform.position);
            clone.transform.localScale = new Vector3(0.15f, 0.15f);
            clone.transform.DOScale(new Vector3(0.3f, 0.3f), duration).OnComplete(() =>
            {
                ObjectPoolExtensions.Recycle(clone);
            });
        }
    }
}
