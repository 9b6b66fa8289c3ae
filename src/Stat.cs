/// <summary>
/// Value holder with a base, a multiplier and a cached final value. Subclasses override the
/// properties to change how these are read and when the final value is computed. Stat itself leaves
/// FinalValue at zero.
/// </summary>
public class Stat {
    protected float _baseValue;
    protected float _multiplier;
    protected float _finalValue;

    public Stat (float baseValue = 0.0f, float multiplier = 0.0f) {
        this._baseValue = baseValue;
        this._multiplier = multiplier;
    }

    public virtual float FinalValue { get { return this._finalValue; } }

    public virtual float BaseValue {
        get {
            return this._baseValue;
        }

        set {
            this._baseValue = value;
        }
    }

    public virtual float Multiplier {
        get {
            return this._multiplier;
        }

        set {
            this._multiplier = value;
        }
    }
}
