/*
 * Standard damage that picks an actor or enemy damage source from the controller's character type
 * on each call. It folds magic damage into the plain damage value.
 */
using UnityEngine;

public class NormalDamage : Damage, IDamage
{

    public NormalDamage(DamageController controller)
    {
        this.controller = controller;
    }

    #region IDamage implementation

    public DamageAttack GetDamage()
    {
        this.getDamage = GetDamage(this.controller.typeChar);
        this.damageAttack = this.getDamage.GetDamage((DamageController)this.controller);
        // Example: damage 10 and damageMagic 5 return damage 15, with damageMagic still 5.
        this.damageAttack.damage += this.damageAttack.damageMagic;
        return this.damageAttack;
    }

    public void SetDamage(params object[] args)
    {
    }

    #endregion

    /// <summary>
    /// Any type other than Actor falls back to the enemy source.
    /// </summary>
    public static IGetDamage GetDamage(TypeCharacter typeCharacter)
    {
        if(typeCharacter.Equals(TypeCharacter.Actor))
        {
            return new ActorGetDamage();
        }
        else 
        {
            return new EnemyGetDamage();
        }
    }
}
