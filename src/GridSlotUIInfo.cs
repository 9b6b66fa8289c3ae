/*
 * One page of BagItem slots, read by GridSlotUI as gridItem[j].
 */
using UnityEngine;

public class GridSlotUIInfo : MonoBehaviour
{
    public BagItem[] gridItem;
    private void OnValidate()
    {
    }
}
