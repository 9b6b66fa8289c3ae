/*
 * After Shoot, the missile flies along its local up axis, straight for a short Tracking window and
 * then turning toward Target. Target falls back to the player whenever it is unset or inactive.
 * The missile explodes and returns itself on a trigger contact once a target exists, or when
 * lifeTime runs out. OnDisable sets lifeTime to 7, so reused missiles live 7 s rather than the
 * serialized value.
 */
using DG.Tweening;
using UnityEngine;
using extension;

public class Missile : MonoBehaviour
{
    public enum MoveType{
        up,
        right
    }
    public MoveType moveType;
    [SerializeField] CircleCollider2D bulletCollider;
    public Transform Target;
    public GameObject Explosion;
    public bool IsChasing,IsExplorsion;
    Vector3 offset;
    [SerializeField] float rangeAttack = 10;
    [SerializeField] float lifeTime = 10;
    public float MoveSpeed = 5;
    public float RotateSpeed = 1;
    public float Tracking = 0.5f;
    public float durationTarget = 4;
    int nearnestIndex = -1;
    float nearnestDistance;
    public bool isFlip;

    void Update()
    {
        if (IsChasing) {
            if (Tracking > 0) {
                // While the window runs, right-type missiles are held at 90 degrees, or at -90
                // when flipped.
                if(moveType == MoveType.right){
                    if(!isFlip)
                    {
                        transform.rotation = Quaternion.Euler(0,0,90);
                    }
                    else
                    {
                        transform.rotation = Quaternion.Euler(0,0,-90);
                    }
                   
                }
            }

            transform.Translate (Vector2.up * MoveSpeed * Time.deltaTime);
            transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
            Tracking -= Time.deltaTime;
            if (Target == null || (Target != null && !Target.gameObject.activeInHierarchy))
            {
                Target = GameManager.Ins.spawnManager.playerControl.transform;
            }
            // Steering happens only while more than durationTarget seconds of life remain. A
            // missile shot with 10 s left and durationTarget 4 turns from 0.5 s after Shoot until
            // 6 s, then flies straight.
            if (Tracking <= 0 && Target != null && Target.gameObject.activeInHierarchy && lifeTime>durationTarget) {
                // offset is zero unless FindNearestTarget has set it.
                var vectorToTarget = Target.position + offset - transform.position;
                var angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90;
                Quaternion q = Quaternion.AngleAxis (angle, Vector3.forward);
                transform.rotation = Quaternion.Slerp (transform.rotation, q, RotateSpeed * Time.deltaTime);
                transform.rotation = Quaternion.Euler (0, 0, transform.eulerAngles.z);
                // Reaching the exact target rotation starts another 0.5 s straight-flight window.
                if (transform.rotation == q) {
                    Tracking = 0.5f;
                }
            }

        }
        // lifeTime counts down whether or not the missile is chasing.
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0) {
            Explosion.Spawn(transform.position);
            gameObject.Recycle();
        }
    }

    void OnDisable () {
        lifeTime = 7;
    }
    public void Shoot(bool isFlip)
    {
            Target = null;
            Tracking = 0.5f;
            IsChasing = true;
            bulletCollider.radius = 0.5f;
            IsExplorsion = false;
            this.isFlip = isFlip;
    }

    protected void OnTriggerEnter2D (Collider2D collider) {
        if (collider != null) {
            // Target stays null until the first chasing Update after Shoot, so contacts before
            // then are ignored.
            if (Target == null) {
                return;
            }
            IsChasing = false;
            IsExplorsion = true;
            if (collider.tag == "Player") {
                GameManager.Ins.cameraControl.SmallShake ();
            }
            Explosion.Spawn (transform.position);
            gameObject.Recycle ();
        }
    }

    /// <summary>
    /// Returns whether any active Player-tagged object lies within rangeAttack; the index tracks
    /// the closest one. Target is then set to the spawn manager's player whichever object matched,
    /// and offset to half that player's box size.
    /// </summary>
    bool FindNearestTarget () {
        var target = GameObject.FindGameObjectsWithTag ("Player");
        nearnestDistance = -1;
        nearnestIndex = -1;
        for (int i = 0; i < target.Length; i++) {
            if (target[i].activeInHierarchy && target[i].CompareTag ("Player")) {
                float distance = (transform.position - target[i].transform.position).magnitude;

                if (Mathf.Abs (distance) < rangeAttack) {
                    // Đổi khoảng cách nhỏ nhất nếu là lần đầu chạy
                    if (nearnestDistance < 0) {
                        nearnestDistance = Mathf.Abs (distance);
                    }
                    // So sánh 2 khoảng cách
                    // Đổi khoảng cách nhỏ nhất nếu nhỏ hơn
                    // Đổi index người chơi
                    if (Mathf.Abs (distance) <= nearnestDistance) {
                        nearnestDistance = distance;
                        nearnestIndex = i;
                    }

                }
            }
        }
        if (nearnestIndex >= 0) {
            Target = GameManager.Ins.spawnManager.playerControl.transform;

            var box = Target.GetComponent<BoxCollider2D> ();
            if (box != null) {
                offset = box.size / 2;
            } else
                offset = Vector3.zero;

            return true;
        }
        return false;

    }
}
