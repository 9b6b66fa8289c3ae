/// <summary>
/// Percent-based attribute that can hold a countdown stack bonus. Assigning one sets
/// EnableCountDownStack to true, and nothing here sets it back.
/// </summary>
public class CriticalRate : PercentDependantAttribute {
    public CriticalRate (float baseValue = 0.0f, float multiplier = 0.0f) : base (baseValue, multiplier) {}

    public bool EnableCountDownStack { get; private set; }

    private CountDownStackRawBonus _countDownStack;
    public CountDownStackRawBonus countDownStack {
        get {
            return this._countDownStack;
        }

        set {
            this._countDownStack = value;
            this.EnableCountDownStack = true;
        }
    }
}
