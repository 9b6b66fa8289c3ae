/*
 * Builds a player character's hit data from its damage controller, returning an all-default hit
 * when the controller is null.
 */
using UnityEngine;

public class ActorGetDamage : IGetDamage
{

    #region IGetDamage implementation

    public DamageAttack GetDamage(DamageController control)
    {

        if(control == null){
            return new DamageAttack();
        }

        DamageAttack temp = control.characterController.GetDamageAttack(0f);
        // Stamps the attacker onto the returned copy so the result carries who made it.
        temp.characterController = control.characterController;
        return temp;
    }

    #endregion
}
