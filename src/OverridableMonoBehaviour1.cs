/*
 * Register and UnRegister add or remove this behaviour through ManagerUpdate.Ins, and
 * UpdateControl calls the overridable UpdateMe1 each frame.
 */
using UnityEngine;

public class OverridableMonoBehaviour1 : MonoBehaviour
{
    public void Register()
    {
		ManagerUpdate.Ins.AddScript(this);
	}
		
	public void UnRegister()
    {
		ManagerUpdate.Ins.RemoveScript(this);
	}

	public virtual void UpdateMe1() {
	}

}
