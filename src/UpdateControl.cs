/*
 * Holds up to twenty behaviours and calls UpdateMe1 on each of them every frame, skipping any that
 * are null or inactive. ManagerUpdate fills it through AddScript, which refuses only when the list
 * is full, and empties it through RemoveScript. The cached count lets Update return at once when
 * nothing is registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpdateControl : MonoBehaviour
{
    public const int maxImplement = 20;

    int regularUpdateArrayCount = 0;
    int fixedUpdateArrayCount = 0;
    int lateUpdateArrayCount = 0;
    List<OverridableMonoBehaviour1> regularArray = new List<OverridableMonoBehaviour1>();
    

    public bool AddScript(OverridableMonoBehaviour1 behaviour)
    {
        if (regularArray.Count < maxImplement)
        {
            // A script already in this list counts as added, so ManagerUpdate stops searching
            // without storing a duplicate here.
            if (regularArray.Contains(behaviour))
            {
                return true;
            }
            regularArray.Add(behaviour);
            regularUpdateArrayCount = regularArray.Count;
            return true;
        }
        return false;
    }

    public void RemoveScript(OverridableMonoBehaviour1 behaviour)
    {
        if (regularArray.Contains(behaviour))
        {
            regularArray.Remove(behaviour);
        }
        regularUpdateArrayCount = regularArray.Count;
    }


    /// <summary>
    /// Returns a new array one slot longer with itemToAdd last, leaving original unchanged; for
    /// example, length 2 gives length 3.
    /// </summary>
    public OverridableMonoBehaviour1[] ExtendAndAddItemToArray(OverridableMonoBehaviour1[] original, OverridableMonoBehaviour1 itemToAdd)
    {
        int originalSize = original.Length;
        OverridableMonoBehaviour1[] result = new OverridableMonoBehaviour1[originalSize + 1];

        for (int i = 0; i < originalSize; i++)
        {
            result[i] = original[i];
        }

        result[result.Length - 1] = itemToAdd;

        return result;
    }

    void Update()
    {
        if (regularUpdateArrayCount == 0)
        {
            return;
        }

        for (int i = 0; i < regularUpdateArrayCount; i++)
        {
            // Destroyed Unity objects compare equal to null, so a script destroyed without
            // UnRegister is skipped.
            if (regularArray[i] == null || regularArray[i].gameObject.activeInHierarchy == false)
            {
                continue;
            }
            regularArray[i].UpdateMe1();
        }
    }
}
