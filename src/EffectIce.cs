/*
 * Spawns an effect at each enemy or boss it touches, at the fixed height posY. The counter resets
 * on enable and is checked before it increments, so at most four hits spawn effects.
 */
using UnityEngine;

public class EffectIce : MonoBehaviour
{
    public GameObject effect;
    public float posY;
    int countIce;
    void OnTriggerEnter2D (Collider2D other)
    {
        if (countIce > 3) return;
        if (other.gameObject.layer == LayerMask.NameToLayer ("Enemy") || other.gameObject.layer == LayerMask.NameToLayer ("Boss"))
        {
            countIce++;
            var clone = effect.Spawn (new Vector3 (other.transform.position.x, posY));
            clone.GetComponent<EffectSkill> ().Play (GameManager.Ins.spawnManager.playerControl.transform);
        }
    }

    void OnEnable ()
    {
        countIce = 0;
    }
}
