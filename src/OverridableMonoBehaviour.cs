using UnityEngine;

/// <summary>
/// Custom monobehaviour to optimize code
/// </summary>
public class OverridableMonoBehaviour : OverridableMonoBehaviour1
{

    protected virtual void Awake()
    {
        // Subclasses overriding Awake must call base.Awake(), or they are never added to
        // UpdateManager.
        UpdateManager.AddItem(this);
    }

    public virtual void UpdateMe()
    {
    }

    /// <summary>
    /// After Register, ManagerUpdate calls this once a frame; unless a subclass overrides it, it
    /// runs UpdateMe. FixedUpdateMe and LateUpdateMe come from UpdateManager.
    /// </summary>
    public override void UpdateMe1()
    {
        UpdateMe();
    }

    public virtual void FixedUpdateMe()
    {
    }

    public virtual void LateUpdateMe()
    {
    }


}
