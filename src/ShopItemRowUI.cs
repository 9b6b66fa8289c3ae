/*
 * Holds the cards of one scrolling shop row, which ShopItemUI fills; Init loops over them without
 * changing anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemRowUI : MonoBehaviour
{
    public List<ShopItemInfo> mItemList;

    public void Init()
    {
        foreach (ShopItemInfo item in mItemList)
        {

        }
    }
}
