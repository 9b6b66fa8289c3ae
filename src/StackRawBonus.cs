/// <summary>
/// Raw bonus whose reported base and multiplier are the stored values times the current stack. It
/// contributes nothing until the stack rises above zero. Example: base 5 and multiplier 0.1 at
/// stack 3 read as 15 and 0.3. The stack limit comes from the constructor. IncreaseStack and
/// ResetStack do nothing here and are left for subclasses to supply.
/// </summary>
public class StackRawBonus : RawBonus {
    private bool _enable;

    protected int _maxStack;
    protected int _currentStack;

    //--------------------------------------
    // MENBERS
    //--------------------------------------

    public StackRawBonus (int stack, float baseValue = 0.0f, float multiplier = 0.0f) : base (baseValue, multiplier) {
        this._maxStack = stack;
        this._currentStack = 0;
    }

    public bool Enable {
        set {
            this._enable = value;
        }
    }

    public int CurrentStack {
        get {
            return this._currentStack;
        }
    }

    public override float BaseValue {
        get {
            return base.BaseValue * this._currentStack;
        }

        set {
            base.BaseValue = value;
        }
    }

    public override float Multiplier {
        get {
            return base.Multiplier * this._currentStack;
        }

        set {
            base.Multiplier = value;
        }
    }

    //--------------------------------------
    // INHERIT METHODS
    //--------------------------------------

    public virtual void IncreaseStack () {}
    public virtual void ResetStack () {}
}
