/// <summary>
/// Bonus stat that Attribute applies after raw bonuses, multiplied first and then added.
/// </summary>
public class FinalBonus : Stat {
    public FinalBonus (float baseValue = 0.0f, float multiplier = 0.0f) : base (baseValue, multiplier) {}
}
