/*
 * Displays and grants one day's daily gift. SetData picks the icon by gift type (coin uses
 * icon[0], gem icon[1], item icon[2]), shows "Day n" and the value, and sets the markers from a
 * status where 0 is unclaimed, 1 is current and 2 is claimed. RandomItem picks and stores a
 * candidate item. Clame then grants coins or gems through CanvasMenu, or appends the stored item
 * to DataItem.json, so for item gifts RandomItem has to run before Clame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using extension;

public enum TypeDailyGift
{
    coin,
    gem,
    item
}
public class GiftInfo : MonoBehaviour
{
    public Image imgValue;
    public Text txtValue;
    public Text txtDay;
    public int value;
    public GameObject imgTick;
    public TypeDailyGift typeDailyGift;
    public GameObject currentPath;
    ItemInfo itemInfo;

    public bool isItem;
    [ConditionalHide("isItem", true)]
    public TypeItem typeItem;
    [ConditionalHide("isItem", true)]
    public int ratioNormal;
    [ConditionalHide("isItem", true)]
    public int ratioRare;

    private void OnValidate()
    {
        // Runs in the editor and keeps isItem in step with the gift type, so ConditionalHide shows
        // the item fields only for item gifts.
        isItem = typeDailyGift == TypeDailyGift.item ? true : false;
    }

    public void SetData(int statusClame, int index, int value, Sprite[] icon)
    {
        if (typeDailyGift == TypeDailyGift.coin)
        {
            imgValue.sprite = icon[0];
        }
        else if (typeDailyGift == TypeDailyGift.gem)
        {
            imgValue.sprite = icon[1];
        }
        else
        {
            imgValue.sprite = icon[2];
        }
        if (typeDailyGift == TypeDailyGift.item)
        {
            // Only item icons are resized to their native size; coin and gem icons keep the
            // layout's size.
            imgValue.SetNativeSize();
        }
        txtDay.text = "Day " + index;
        txtValue.text = value.ToString();
        this.value = value;
        // Any status other than 0, 1 or 2 leaves both markers as they were.
        if (statusClame == 0)
        {
            imgTick.SetActive(false);
            currentPath.SetActive(false);
        }
        else if (statusClame == 1)
        {
            imgTick.SetActive(false);
            currentPath.SetActive(true);
        }
        else if (statusClame == 2)
        {
            imgTick.SetActive(true);
            currentPath.SetActive(false);
        }
    }

    public ItemInfo RandomItem()
    {
        List<ItemInfo> items = DataControl.Ins.dataItem.FindItem(typeItem, ratioNormal, ratioRare);
        // The int overload of Random.Range excludes its upper bound, so any index from 0 to Count
        // - 1 can be picked.
        itemInfo = items[Random.Range(0, items.Count)];
        items.Clear();
        return itemInfo;
    }
    public void Clame()
    {
        // Marks the cell as claimed before granting, the same visual state as status 2.
        imgTick.SetActive(true);
        currentPath.SetActive(false);
        if (typeDailyGift == TypeDailyGift.coin)
        {
            CanvasMenu.Ins.SaveDataCoin(value);
        }
        else if (typeDailyGift == TypeDailyGift.gem)
        {
            CanvasMenu.Ins.SaveDataGem(value);
        }
        else if (typeDailyGift == TypeDailyGift.item)
        {
            DataItem2 dataItem = null;
            Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItem, "pass");
            // Uses the item stored by the last RandomItem call and adds it at level 1 with the
            // next free id.
            dataItem.listData.Add(new DataItemInfo2(dataItem.GetNextId(), itemInfo.id, itemInfo.typeItem, itemInfo.typeItemDetail, 1));
            Utils.SaveData<DataItem2>("DataItem.json", dataItem, true, "pass");
        }
    }
}
