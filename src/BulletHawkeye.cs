/*
 * On its first enemy or boss contact, the bullet stops its tweens and spawns an area effect at the
 * target that carries the shooter's character controller. It then returns itself; isTrigger blocks
 * any later contacts.
 */
using DG.Tweening;
using extension;
using UnityEngine;
using UnityEngine.Events;

public class BulletHawkeye : BulletPlayer
{
    public GameObject effectArea;

    protected override void OnTriggerEnter2D (Collider2D other)
    {
        if (isTrigger) return;
        if (other.gameObject.layer == LayerMask.NameToLayer ("Enemy") || other.gameObject.layer == LayerMask.NameToLayer ("Boss"))
        {
            isTrigger = true;
            transform.DOKill ();
            GameObject clone = effectArea.Spawn (other.transform.position);
            clone.GetComponent<DamageController> ().characterController = characterController;
            // The 0.4 s removal timer runs on GameManager because this bullet is returned
            // immediately.
            GameManager.Ins.StartCoroutine (
                Utils.WaitForSecondsThenExecute (
                    () =>
                    {
                        clone.Recycle ();
                    },
                    0.4f));
            gameObject.Recycle ();

        }
    }
}
