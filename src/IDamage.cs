/// <summary>
/// Works out the attack a hitbox deals (NormalDamage).
/// </summary>
public interface IDamage
{
    DamageAttack GetDamage();
    void SetDamage(params object[] args);
}
