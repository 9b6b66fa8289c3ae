using UnityEngine;

/// <summary>
/// An effect that follows its target, moving toward it at speed units a second. SetTarget also
/// makes owner the source of the effect's damage.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    public float speed = 2f;
    Transform target;

    public void SetTarget(Transform target, EnemyControl owner)
    {
        this.target = target;
        DamageController damage = GetComponentInChildren<DamageController>();
        if (damage != null)
        {
            damage.characterController = owner;
        }
    }

    void OnDisable()
    {
        target = null;
    }

    void Update()
    {
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
    }
}
