/*
 * Computes a stat's final value from its base and two lists of bonus stats. It recalculates
 * whenever the base or either list changes, so FinalValue is only a cached read. Raw bonuses are
 * applied first and final bonuses second, and each list is summed before use.
 */
using System.Collections.Generic;

public class Attribute : Stat {
    protected List<RawBonus> _rawBonuses;
    protected List<FinalBonus> _finalBonuses;

    public Attribute (float baseValue = 0.0f, float multiplier = 0.0f) : base (baseValue, multiplier) {
        this._rawBonuses = new List<RawBonus> ();
        this._finalBonuses = new List<FinalBonus> ();
        // Both lists are empty here, so the cached value starts equal to the base.
        this._finalValue = this.BaseValue;
    }

    public override float BaseValue {
        get {
            return base.BaseValue;
        }
        set {
            base.BaseValue = value;
            this.CalculateValue ();
        }
    }

    public override float FinalValue {
        get {
            return this._finalValue;
        }
    }

    public void AddRawBonus (RawBonus bonus) {
        // Duplicates are allowed, so adding the same bonus twice counts it twice.
        this._rawBonuses.Add (bonus);
        this.CalculateValue ();
    }

    /// <summary>
    /// List.Contains compares by reference unless the bonus type overrides Equals.
    /// </summary>
    public bool IsContain (RawBonus bonus) {
        return this._rawBonuses.Contains (bonus);
    }

    public void AddFinalBonus (FinalBonus bonus) {
        this._finalBonuses.Add (bonus);
        this.CalculateValue ();
    }

    public void RemoveRawBonus (RawBonus bonus) {
        // Remove drops only the first occurrence, and the value is not recalculated when nothing
        // was removed.
        if (this._rawBonuses.Remove (bonus))
            this.CalculateValue ();
    }

    public void RemoveFinalBonus (FinalBonus bonus) {
        if (this._finalBonuses.Remove (bonus))
            this.CalculateValue ();
    }

    /// <summary>
    /// Bonuses whose values change in place, such as stacking bonuses, show up only after this is
    /// called again.
    /// </summary>
    public virtual void CalculateValue () {
        this._finalValue = this.BaseValue;
        this.ApplyRawBonuses ();
        this.ApplyFinalBonuses ();
    }

    protected void ApplyRawBonuses () {
        float baseValue = 0;
        float multiplier = 0;

        for (int i = 0; i < this._rawBonuses.Count; i++) {
            baseValue += this._rawBonuses[i].BaseValue;
            multiplier += this._rawBonuses[i].Multiplier;
        }

        this._finalValue += baseValue;
        // The raw step adds and then scales: base 100 with raw bonuses (+20, x0.1) and (+10, x0.2)
        // gives (100+30)*1.3 = 169.
        this._finalValue *= 1f + multiplier;
    }

    protected void ApplyFinalBonuses () {
        float baseValue = 0;
        float multiplier = 0;

        for (int i = 0; i < this._finalBonuses.Count; i++) {
            baseValue += this._finalBonuses[i].BaseValue;
            multiplier += this._finalBonuses[i].Multiplier;
        }

        // The final step scales and then adds, the reverse order: 169 with a final bonus (+5,
        // x0.5) gives 169*1.5+5 = 258.5.
        this._finalValue *= 1 + multiplier;
        this._finalValue += baseValue;
    }
}
