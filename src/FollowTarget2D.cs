/*
 * After StartFollow, flies along its local right axis and turns toward Target at RotateSpeed. It
 * returns itself when it comes within 0.3 units of the player's posHeal point. OnEnable clears the
 * start flag so a reused object waits for a new call.
 */
using UnityEngine;

public class FollowTarget2D : MonoBehaviour
{
    public Transform Target;
    private bool canStart;
    public float MoveSpeed = 1.0f;
    public float RotateSpeed = 1.0f;

    public void StartFollow (Transform target)
    {
        Target = target;
        canStart = true;
    }

    void OnEnable ()
    {
        canStart = false;
    }

    void Update ()
    {

        if (canStart == false) return;
        transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
        transform.Translate (Vector2.right * MoveSpeed * Time.deltaTime);
        if (Target != null && Target.gameObject.activeInHierarchy)
        {
            var vectorToTarget = Target.position - transform.position;
            var angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
            Quaternion q = Quaternion.AngleAxis (angle, Vector3.forward);
            transform.rotation = Quaternion.Slerp (transform.rotation, q, RotateSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler (0, 0, transform.eulerAngles.z);
            // This check sits inside the target test, so it runs only while Target is set and
            // active.
            if (Vector2.Distance (transform.position, GameManager.Ins.spawnManager.playerControl.posHeal.position) <= 0.3f)
            {
                gameObject.Recycle ();
            }
        }
    }
}
