/*
 * Keeps one scene-persistent instance that spreads registered scripts across child UpdateControl
 * objects, each of which holds a limited number. AddScript offers the script to each existing
 * child in turn and creates a new child only when every child refuses. RemoveScript asks every
 * child to drop the script. Ins is set only in the first instance's Awake, so callers that go
 * through Ins need that Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManagerUpdate : MonoBehaviour
{
    public static ManagerUpdate Ins;

    List<UpdateControl> updateControl = new List<UpdateControl>();

    void Awake()
    {
        if (Ins == null)
        {
            Ins = this;
            DontDestroyOnLoad(this);
        }
        else if (Ins != this)
        {
            // A later duplicate destroys its whole GameObject, so only the first instance survives
            // scene loads.
            Destroy(gameObject);
        }
    }

    public void RemoveScript(OverridableMonoBehaviour1 behaviour1)
    {
        for (int i = 0; i < updateControl.Count; i++)
        {
            updateControl[i].RemoveScript(behaviour1);
        }
    }

    public void AddScript(OverridableMonoBehaviour1 script)
    {
        if (updateControl.Count == 0)
        {
            GameObject g1 = new GameObject("UpdateControl");
            g1.transform.parent = transform;
            g1.AddComponent<UpdateControl>().AddScript(script);
            updateControl.Add(g1.GetComponent<UpdateControl>());
        }
        else
        {
            for (int i = 0; i < updateControl.Count; i++)
            {
                if (updateControl[i].AddScript(script))
                {
                    return;
                }
            }
            GameObject g1 = new GameObject("UpdateControl");
            g1.transform.parent = transform;
            g1.AddComponent<UpdateControl>().AddScript(script);
            updateControl.Add(g1.GetComponent<UpdateControl>());
        }

    }
}
