/// <summary>
/// Attribute whose final value is base plus multiplier, after adding each raw bonus's base and
/// multiplier; final bonuses are not applied. Example: base 0.1 and multiplier 0.05 with one raw
/// bonus of 0.02 and 0.01 give 0.12 + 0.06 = 0.18. Setting BaseValue recalculates, but a new
/// Multiplier counts only after the next CalculateValue.
/// </summary>
public class PercentDependantAttribute : DependantAttribute {
    private float _finalBaseValue;
    private float _finalMultiplier;

    public PercentDependantAttribute (float baseValue = 0.0f, float multiplier = 0.0f) : base (baseValue, multiplier) {
        CalculateValue ();
    }

    public override float BaseValue {
        get {
            return this._finalBaseValue;
        }

        set {
            base.BaseValue = value;
        }
    }

    public override float Multiplier {
        get {
            return this._finalMultiplier;
        }

        set {
            base.Multiplier = value;
        }
    }

    public override float FinalValue {
        get {
            return this.BaseValue + this.Multiplier;
        }
    }

    public override void CalculateValue () {
        this._finalBaseValue = base.BaseValue;
        this._finalMultiplier = base.Multiplier;

        for (int i = 0; i < this._rawBonuses.Count; i++) {
            this._finalBaseValue += this._rawBonuses[i].BaseValue;
            this._finalMultiplier += this._rawBonuses[i].Multiplier;
        }
    }
}
