/// <summary>
/// Stacking raw bonus whose stack changes recalculate its parent attribute. Run must be called
/// first to set that parent. IncreaseStack stops at the maximum stack, and ResetStack returns the
/// stack to zero.
/// </summary>
public class CountDownStackRawBonus : StackRawBonus {
    public CountDownStackRawBonus (int stack, float baseValue = 0.0f, float multiplier = 0.0f) : base (stack, baseValue, multiplier) {
        this.Enable = true;
    }

    public void Run (Attribute parent) {
        this._parent = parent;
    }

    public override void IncreaseStack () {
        if (this._currentStack < this._maxStack) {
            this._currentStack++;
            this._parent.CalculateValue ();
        }
    }

    public override void ResetStack () {
        this._currentStack = 0;
        this._parent.CalculateValue ();
    }
}
