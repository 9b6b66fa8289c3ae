/*
 * Homing projectile. On each update after canMove is set, it searches a circle for enemies, then
 * bosses, and steers toward what it finds. It keeps an existing lock while that target is live and
 * is not the player. When nothing is found it heads for the player plus a random x offset. Enable
 * and disable pair registration with unregistration, and both clear the target; disable also
 * clears canMove.
 */
using UnityEngine;

public class BulletFollow : OverridableMonoBehaviour1
{
    public float radius = 5;
    public float speedMove = 6;

    [HideInInspector]
    public Transform target;
    Vector3[] pos = new Vector3[] {
        new Vector3(-4, 0),
        new Vector3(-3, 0),
        new Vector3(-1, 0),
        new Vector3(1, 0),
        new Vector3(2, 0),
        new Vector3(5, 0),
    };
    private Vector3 randPos;
    public LayerMask LayerEnemy, LayerBoss;
    public bool canMove;
    public void OnEnable ()
    {
        Register ();
        transform.rotation = Quaternion.identity;
        target = null;
    }
    void OnDisable ()
    {
        UnRegister ();
        target = null;
        canMove = false;
    }

    public override void UpdateMe1 ()
    {
        if (!canMove) return;

        // A cast of only 0.1 units along (1,1) with the bullet's radius, so it mostly finds
        // colliders already near the circle.
        var castEnemy = Physics2D.CircleCast (transform.position, radius, Vector2.one, 0.1f, LayerEnemy);
        var castBoss = Physics2D.CircleCast (transform.position, radius, Vector2.one, 0.1f, LayerBoss);
        if (castEnemy.collider != null)
        {
            if (!target || !target.gameObject.activeInHierarchy || target == GameManager.Ins.spawnManager.playerControl.transform)
            {
                target = castEnemy.collider.transform;
                randPos = Vector3.zero;
            }
        }
        else if (castBoss.collider != null)
        {
            if (!target || !target.gameObject.activeInHierarchy || target == GameManager.Ins.spawnManager.playerControl.transform)
            {
                target = castBoss.collider.transform;
                randPos = Vector3.zero;
            }
        }
        else
        {
            target = GameManager.Ins.spawnManager.playerControl.transform;
            // A new offset is drawn on every update while nothing is in range, so the aim point
            // jumps among the six offsets.
            randPos = pos[Random.Range (0, 6)];
        }
        if (target)
        {
            var vectorToTarget = target.position + randPos - transform.position;
            // Subtracting 90 degrees turns the local up axis, which Translate moves along, toward
            // the target.
            var angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;
            Quaternion q = Quaternion.AngleAxis (angle, Vector3.forward);
            transform.rotation = Quaternion.Slerp (transform.rotation, q, Time.deltaTime * 3);
            transform.Translate (Vector3.up *Time.deltaTime* speedMove);
        }
    }
}
