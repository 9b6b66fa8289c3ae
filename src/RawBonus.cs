/// <summary>
/// Bonus stat that Attribute adds before scaling. StartTimer stores the owning attribute and a
/// timer length, and OnEndTimer removes this bonus from that attribute.
/// </summary>
public class RawBonus : Stat {
    protected float _timer;
    protected Attribute _parent;

    public RawBonus (float baseValue = 0.0f, float multiplier = 0.0f) : base (baseValue, multiplier) {}

    public void StartTimer (Attribute parent, float timer) {
        this._parent = parent;
        this._timer = timer;
    }

    private void OnEndTimer () {
        this._parent.RemoveRawBonus (this);
    }
}
