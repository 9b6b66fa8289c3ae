/*
 * Shared base that lets hit sources report a DamageAttack along with their character type and
 * owner.
 */
using UnityEngine;

public abstract class DamageControllerBase : MonoBehaviour
{

    public TypeCharacter typeChar;
    public BaseCharacterController characterController;
    public IDamage damage;

    public abstract DamageAttack GetDamage();

}
