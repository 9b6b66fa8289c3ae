/*
 * Fills the shop's scrolling grid. The catalogue is flattened into listItem for the open tab and
 * shown in rows of three cards. Start builds the weapon tab for the current hero's weapon kind and
 * sets up the list view. After that, UpdateData rebuilds listItem when an UpdateUiShop event
 * arrives with a tab number (0 weapons, 1 skins, 2 crystals), and Refesh resizes and rebinds the
 * view. OnGetItemByIndex binds each row's cards as the view asks for them, and after each rebuild
 * it clicks the first card it binds, so the detail panel shows an item.
 */
using System;
using System.Collections.Generic;
using extension;
using SuperScrollView;
using UnityEngine;
using dorteDex;

public class ShopItemUI : MonoBehaviour
{

    /// <summary>
    /// False after a rebuild until the first bound card has been auto-clicked.
    /// </summary>
    bool isInit;

    public LoopListView2 mLoopListView;
    List<ItemInfo> listItem;

    /// <summary>
    /// Stays false until UpdateData has run, so Refesh does nothing before then.
    /// </summary>
    bool isCanRefesh;

    const int mItemCountPerRow = 3;
    int curMapOpen;
    /// <summary>
    /// Ensures the UpdateUiShop listener is added only once across repeated enables.
    /// </summary>
    bool isRegister;

    /// <summary>
    /// Player1 maps to swords, Player2 to hammers, Player3 to bows, Player4 to spears and Player5
    /// to daggers; any other hero type yields an empty list. Each matching group adds all its
    /// grades in catalogue order.
    /// </summary>
    private void Start()
    {
        listItem = new List<ItemInfo>();
        for (int i = 0; i < DataControl.Ins.dataItem.list.Count; i++)
        {
            switch (MapControl.Ins.heroType)
            {
                case HeroType.Player1:
                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponSword)
                    {
                        for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                        {
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponSword)
                            {
                                listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                            }
                        }
                    }
                    break;
                case HeroType.Player2:
                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponHammer)
                    {
                        for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                        {
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponHammer)
                            {
                                listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                            }
                        }
                    }
                    break;
                case HeroType.Player3:
                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponBow)
                    {
                        for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                        {
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponBow)
                            {
                                listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                            }
                        }
                    }
                    break;
                case HeroType.Player4:
                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponSpear)
                    {
                        for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                        {
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponSpear)
                            {
                                listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                            }
                        }
                    }
                    break;
                case HeroType.Player5:
                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponDagger)
                    {
                        for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                        {
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponDagger)
                            {
                                listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                            }
                        }
                    }
                    break;
            }


        }

        // Row count is the item count divided by three, rounded up: 7 items give 2 rows plus 1 for
        // the remainder, 3 rows in all.
        int count = listItem.Count / mItemCountPerRow;
        if (listItem.Count % mItemCountPerRow > 0)
        {
            count++;
        }
        mLoopListView.InitListView(count, OnGetItemByIndex);
    }

    public void UpdateData(int id)
    {
        isCanRefesh = true;

        // Unity runs OnEnable before Start, so the event can arrive before Start has created the
        // list.
        if (listItem == null)
        {
            listItem = new List<ItemInfo>();
        }
        else
        {
            listItem.Clear();

        }

        // A tab number other than 0, 1 or 2 leaves the list empty.
        switch (id)
        {

            case 0:
                for (int i = 0; i < DataControl.Ins.dataItem.list.Count; i++)
                {
                    switch (MapControl.Ins.heroType)
                    {
                        case HeroType.Player1:
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponSword)
                            {
                                for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                                {
                                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponSword)
                                    {
                                        listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                                    }
                                }
                            }
                            break;
                        case HeroType.Player2:
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponHammer)
                            {
                                for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                                {
                                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponHammer)
                                    {
                                        listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                                    }
                                }
                            }
                            break;
                        case HeroType.Player3:
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponBow)
                            {
                                for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                                {
                                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponBow)
                                    {
                                        listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                                    }
                                }
                            }
                            break;
                        case HeroType.Player4:
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponSpear)
                            {
                                for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                                {
                                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponSpear)
                                    {
                                        listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                                    }
                                }
                            }
                            break;
                        case HeroType.Player5:
                            if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponDagger)
                            {
                                for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                                {
                                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.WeaponDagger)
                                    {
                                        listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);
                                    }
                                }
                            }
                            break;
                    }


                }
                break;
            case 1:
                for (int i = 0; i < DataControl.Ins.dataItem.list.Count; i++)
                {
                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.Skin)
                    {
                        for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                        {
                            
                            listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);

                        }
                    }
                }
                break;
            case 2:
                for (int i = 0; i < DataControl.Ins.dataItem.list.Count; i++)
                {
                    if (DataControl.Ins.dataItem.list[i].typeItem == TypeItem.Crytal)
                    {
                        for (int j = 0; j < DataControl.Ins.dataItem.list[i].list.Count; j++)
                        {
                           
                            listItem.Add(DataControl.Ins.dataItem.list[i].list[j]);

                        }
                    }
                }
                break;
        }
        // Lets the next card bound after this rebuild be auto-clicked.
        isInit = false;
        Refesh();

    }

    public void Refesh()
    {

        if (isCanRefesh)
        {
            print(listItem.Count);
            // Same rounded-up row count as in Start.
            int count = listItem.Count / mItemCountPerRow;
            if (listItem.Count % mItemCountPerRow > 0)
            {
                count++;
            }
            // Sets the new row count, then rebinds the rows on screen, which calls
            // OnGetItemByIndex for them.
            mLoopListView.SetListItemCount(count, true);
            mLoopListView.RefreshAllShownItem();
        }
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int rowIndex)
    {
        // Negative row indexes yield no item.
        if (rowIndex < 0)
        {
            return null;
        }


        // "RowPrefab" must match a prefab name set on the list view.
        LoopListViewItem2 item = listView.NewListViewItem("RowPrefab");
        ShopItemRowUI itemScript = item.GetComponent<ShopItemRowUI>();


        // A pooled row runs Init only the first time it is handed out.
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;

            itemScript.Init();
        }


        for (int i = 0; i < mItemCountPerRow; ++i)
        {
            // Flattens row and slot into a list index: row 2, slot 1 gives 2*3+1=7.
            int itemIdx = rowIndex * mItemCountPerRow + i;
            // The last row can be partial. With 7 items, row 2 shows only slot 0, and the slots
            // past the end are hidden.
            if (itemIdx >= listItem.Count)
            {
                itemScript.mItemList[i].gameObject.SetActive(false);
                continue;
            }


            itemScript.mItemList[i].gameObject.SetActive(true);
            ItemInfo itemInfo = listItem[itemIdx];
            // Prices are passed gem first and coin second, which is the order ShopItemInfo uses
            // for its buy buttons.
            itemScript.mItemList[i].SetItemData(itemInfo.nameItem, itemInfo.icon, itemInfo.minDamage, itemInfo.minHp, itemInfo.minCritHit, itemInfo.minCritRate, new int[] { itemInfo.gem, itemInfo.coin }, itemInfo.id, itemInfo.typeItem, itemInfo.typeItemDetail);
            // Only slot 0 of a row can be auto-clicked, and only once per rebuild.
            if (i == 0 && !isInit)
            {
                isInit = true;
                itemScript.mItemList[i].OnClickItem();
            }
        }


        return item;
    }

    private void OnEnable()
    {
        DataListMap dataListMap = null;
        // The map save is loaded every time the shop is enabled.
        Utils.LoadGameData<DataListMap>("DataMap.json", ref dataListMap, "pass");
        curMapOpen = dataListMap.FindMissionLast();

        if (!isRegister)
        {
            isRegister = true;
            EventDispatcher.Instance.RegisterListener(EventID.UpdateUiShop, (obj) =>
            {
                // The event payload must be a boxed int; any other type throws
                // InvalidCastException.
                int tab = (int)obj;
                UpdateData(tab);
            });
        }

    }
}
