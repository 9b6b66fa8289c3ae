/*
 * Holds a character type and a controller reference, both set in the inspector.
 */
using UnityEngine;

public class SkillAnimController : MonoBehaviour
{
    public TypeCharacter typeCharacter;
    public BaseCharacterController characterController;
}
