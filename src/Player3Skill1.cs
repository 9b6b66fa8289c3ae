/*
 * Launches a group of bullets held as children of one carrier: Move gives each child the owning
 * character, sends it in the carrier's facing direction along the child's own z angle with
 * offsetMove, then frees the children and destroys the carrier.
 */
using UnityEngine;

[RequireComponent(typeof(DamageController))]
public class Player3Skill1 : MonoBehaviour
{
    public float offsetMove = 5f;

    public void Move(BaseCharacterController character)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<DamageController>().characterController = character;
            if (transform.localRotation.y == 0)
            {
                transform.GetChild(i).GetComponent<BulletPlayer>().Move(1, transform.GetChild(i).rotation.eulerAngles.z, offsetMove);
            }
            else 
            {
                transform.GetChild(i).GetComponent<BulletPlayer>().Move(-1, transform.GetChild(i).rotation.eulerAngles.z, offsetMove);
            }

        }
        // Detaching first keeps the launched bullets alive, since destroying a parent also
        // destroys its attached children.
        transform.DetachChildren();
        Destroy(gameObject);
    }
}
