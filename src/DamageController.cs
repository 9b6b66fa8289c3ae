/*
 * Supplies hit data for the object it sits on. When isDamagePerTime is set, it also pulses that
 * object's collider on and off so that hits can register again and again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DamageController : DamageControllerBase {

    public bool isSkill;

    public bool isDamagePerTime;
    public bool isAutoShock;
    public bool notDamage;
    public float time = 0.3f;
    Collider2D box;
    Rigidbody2D rib;

    void OnEnable() {

        if (isDamagePerTime) {
            if (box == null) {
                box = GetComponent<Collider2D>();
            }

            // Stopping first keeps a second enable from running two loops at once.
            StopCoroutine("DamagePerTime");
            StartCoroutine("DamagePerTime");
        }
    }

    void OnDisable() {
        StopCoroutine("DamagePerTime");
    }

    /// <summary>
    /// With time 0.3 the collider is on for 0.3 seconds and off for 0.3 seconds, a 0.6-second
    /// cycle. It relies on box having been fetched in OnEnable.
    /// </summary>
    IEnumerator DamagePerTime() {
        while (true) {
            box.enabled = true;
            yield return new WaitForSeconds(time);
            box.enabled = false;
            yield return new WaitForSeconds(time);
        }
    }

    public override DamageAttack GetDamage() {
        if (damage == null) {
            // The damage object is built once, on the first call, from this controller.
            damage = new NormalDamage(this);

            DamageAttack temp = damage.GetDamage();

            if (notDamage){
                temp.damage = 0f;
            }

            if (isAutoShock){
                temp.isShock = true;
            }
            return temp;
        }else{
            return damage.GetDamage();
        }
    }
}
