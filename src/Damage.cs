/*
 * Base holding a hit's controller, its damage source and the latest result, for subclasses.
 */
using UnityEngine;

public class Damage {
	protected DamageControllerBase controller;
	protected IGetDamage getDamage;
	protected DamageAttack damageAttack;
}
