/*
 * Builds an enemy's hit data from its controller and marks the hit as able to hurt.
 */
using UnityEngine;

public class EnemyGetDamage : IGetDamage
{

    #region IGetDamage implementation

    public DamageAttack GetDamage(DamageController control)
    {

        DamageAttack temp = control.characterController.GetDamageAttack(0f);
        temp.canHurt = true;
        return temp;
    }

    #endregion
}
