/*
 * Uses its children only as spawn markers: Move spawns listObjectSkill[5] from the spawn manager's
 * player control at each child, tilted by the child's z angle, sends it moving and recycles it
 * into the pool when the movement callback fires, then destroys the marker object.
 */
using UnityEngine;

public class Player3Skill5 : MonoBehaviour
{
    public void Move(bool isRotate)
    {
        var numChild = transform.childCount;
        for (int i = 0; i < numChild; i++)
        {
            var clone = ObjectPoolExtensions.Spawn(GameManager.Ins.spawnManager.playerControl.listObjectSkill[5], transform.GetChild(i).position);
            float angle = transform.GetChild(i).eulerAngles.z;
            if (!isRotate)
            {
                clone.transform.rotation = Quaternion.Euler(0, 0, angle);
                clone.GetComponent<BulletPlayer>().Move(1, angle,8, () =>
                {
                    ObjectPoolExtensions.Recycle(clone);
                });
            }
            else
            {
                clone.transform.rotation = Quaternion.Euler(0, 180, angle);
                // When flipped, the clone turns 180° about Y and the angle is mirrored, so 30
                // becomes 150, while the direction argument stays 1.
                clone.GetComponent<BulletPlayer>().Move(1, 180-angle,8, () =>
                {
                    ObjectPoolExtensions.Recycle(clone);
                });
            }

        }
        Destroy(gameObject);
    }
}
