/*
 * Attribute that also keeps a list of other attributes, while its value still follows Attribute's
 * rules. RemoveAttribute drops the first match, and only when the list contains it.
 */
using System.Collections.Generic;

public class DependantAttribute : Attribute {
    protected List<Attribute> _otherAttributes;

    public DependantAttribute (float baseValue = 0.0f, float multiplier = 0.0f) : base (baseValue, multiplier) {
        this._otherAttributes = new List<Attribute> ();
    }

    public void AddAttribute (Attribute attr) {
        this._otherAttributes.Add (attr);
    }

    public void RemoveAttribute (Attribute attr) {
        if (this._otherAttributes.IndexOf (attr) >= 0) {
            this._otherAttributes.Remove (attr);
        }
    }

    public override void CalculateValue () {
        base.CalculateValue ();
    }
}
