/*
 * Base behaviour that passes itself to UpdateManager.AddItem in Awake and offers empty virtual
 * hooks, so subclasses that override Awake must call base.
 */
using UnityEngine;

/// <summary>
/// Custom monobehaviour to optimize code
/// </summary>
public class OverridableMonoBehaviour : OverridableMonoBehaviour1
{

    protected virtual void Awake()
    {
        UpdateManager.AddItem(this);
    }

    public virtual void UpdateMe()
    {
    }

    public virtual void FixedUpdateMe()
    {
    }

    public virtual void LateUpdateMe()
    {
    }


}
