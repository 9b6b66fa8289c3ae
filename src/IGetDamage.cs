/// <summary>
/// The damage rules of one side, actor or enemy (ActorGetDamage, EnemyGetDamage).
/// </summary>
public interface IGetDamage
{
    DamageAttack GetDamage(DamageController control);
}
