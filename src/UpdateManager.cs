using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls FixedUpdateMe and LateUpdateMe of every OverridableMonoBehaviour from its Awake on, while
/// it is active in the hierarchy (UpdateMe runs through ManagerUpdate once the behaviour Registers).
/// Made on first use; it survives scene loads and drops destroyed behaviours.
/// </summary>
public class UpdateManager : MonoBehaviour
{
    static UpdateManager instance;
    readonly List<OverridableMonoBehaviour> items = new List<OverridableMonoBehaviour>();

    public static void AddItem(OverridableMonoBehaviour behaviour)
    {
        if (instance == null)
        {
            instance = new GameObject("UpdateManager").AddComponent<UpdateManager>();
            DontDestroyOnLoad(instance.gameObject);
        }
        instance.items.Add(behaviour);
    }

    void FixedUpdate()
    {
        items.RemoveAll(item => item == null);
        foreach (OverridableMonoBehaviour item in items.ToArray())
        {
            if (item != null && item.gameObject.activeInHierarchy)
            {
                item.FixedUpdateMe();
            }
        }
    }

    void LateUpdate()
    {
        foreach (OverridableMonoBehaviour item in items.ToArray())
        {
            if (item != null && item.gameObject.activeInHierarchy)
            {
                item.LateUpdateMe();
            }
        }
    }
}
