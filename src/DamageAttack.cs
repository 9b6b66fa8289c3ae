using UnityEngine;

/// <summary>
/// One hit's data passed from attacker to target. A value: each copy is its own.
/// </summary>
public struct DamageAttack {
	/// <summary>
	/// The damage.
	/// </summary>
	public float damage;
	/// <summary>
	/// The damage magic.
	/// </summary>
	public float damageMagic;
	/// <summary>
	/// The crit.
	/// </summary>
	public float crit;
	/// <summary>
	/// Is zombie fell.
	/// </summary>
	public bool isFall;
	/// <summary>
	/// Check whether can get hurt and model plays hurt animation or not.
	/// </summary>
	public bool canHurt;
	/// <summary>
	/// Is this damage come from skill or not.
	/// </summary>
	public bool isSkill;
	/// <summary>
	/// Is sharingan on.
	/// </summary>
	public bool isAddBlood;
	/// <summary>
	/// Determines whether this instance is push back.
	/// </summary>
	public bool isPushBack;
	/// <summary>
	/// Determines whether this instance is shock.
	/// </summary>
	public bool isShock;
	/// <summary>
	/// The time shock.
	/// </summary>
	public float timeShock;

	/// <summary>
	/// The is critical or not.
	/// </summary>
	public bool isCrit;

	/// <summary>
	/// The character controller that called this Damage Attack.
	/// </summary>
	public BaseCharacterController characterController;

}
