/*
 * Data source for the equipment bag list. It loads saved entries from DataItem.json into
 * dataItemUpdate and keeps in listItemCollect only those whose type equals
 * equipStatic.typeItemCurrent. The rows callers read, mItemDataList, are rebuilt from
 * listItemCollect at once by DoRefreshDataSource or extended a page at a time by
 * DoLoadMoreDataSource. Each row resolves its ItemInfo and name in DataControl.Ins.dataItem. The
 * Request methods only arm a one-second countdown, which Update runs down before doing the work
 * and invoking the callback. Data is loaded in Awake and on every enable, and disabling clears
 * listItemCollect.
 */
using extension;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One display row: ids, type and level copied from a saved entry, with a name and ItemInfo
/// resolved from the catalog; either may stay null when its lookup finds nothing.
/// </summary>
public class ItemData
{
    public int id;
    public int id2;
    public TypeItem typeItem;
    public string nameItem;
    public int level;
    public ItemInfo itemInfo;
}

public class DataItemBag : MonoBehaviour
{
    private List<ItemData> mItemDataList = new List<ItemData>();


    private System.Action mOnRefreshFinished;
    private System.Action mOnLoadMoreFinished;
    private float mDataLoadLeftTime;
    private bool mIsWaittingRefreshData;
    private bool mIsWaitLoadingMoreData;
    /// <summary>
    /// Page size for load-more; RequestLoadMoreDataList overwrites it.
    /// </summary>
    private int mLoadMoreCount = 20;
    private int mTotalDataCount;

    public List<DataItemInfo2> listItemCollect { get; set; }
    [HideInInspector]
    public DataItem2 dataItemUpdate;
    public TypeItem typeItemCurrent { get; set; }

    private void Awake()
    {
        LoadData();
    }

    private void OnDisable()
    {
        if (listItemCollect != null)
        {
            listItemCollect.Clear();
        }
    }
    private void OnEnable()
    {
        LoadData();
    }

    /// <summary>
    /// Writes the in-memory dataItemUpdate back to DataItem.json and reloads the filtered list.
    /// </summary>
    public void RemoveItem(TypeItemDetail typeItem, TypeItemDetail typeItemDetail, int count)
    {
        Utils.SaveData<DataItem2>("DataItem.json", dataItemUpdate, true, "pass");
        LoadData();

    }

    public void LoadData()
    {
        // Fills dataItemUpdate by reference. The filter below reads CanvasMenu.Ins, so that
        // instance has to exist by the time Awake runs.
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItemUpdate, "pass");
        int count = dataItemUpdate.listData.Count;
        if (listItemCollect == null)
        {
            listItemCollect = new List<DataItemInfo2>();
        }
        else
            listItemCollect.Clear();

        for (int i = 0; i < count; i++)
        {
            if (dataItemUpdate.listData[i].typeItem == CanvasMenu.Ins.equip.equipStatic.typeItemCurrent)
            {
                listItemCollect.Add(dataItemUpdate.listData[i]);
            }
        }
    }

    public void Init()
    {
        DoRefreshDataSource();
    }

    public ItemData GetItemDataByIndex(int index)
    {
        if (index < 0 || index >= mItemDataList.Count)
        {
            return null;
        }
        return mItemDataList[index];
    }

    /// <summary>
    /// Matches on rarity: it returns the first row whose ItemInfo has this typeItemDetail and skips
    /// rows whose ItemInfo is null.
    /// </summary>
    public ItemData GetItemDataById(TypeItemDetail typeItemDetail)
    {
        int n = mItemDataList.Count;
        for (int i = 0; i < n; i++)
        {
            if (mItemDataList[i].itemInfo != null && mItemDataList[i].itemInfo.typeItemDetail == typeItemDetail)
                return mItemDataList[i];
        }
        return null;
    }

    /// <summary>
    /// data count
    /// </summary>
    public int TotalItemCount
    {
        get { return mItemDataList.Count; }
    }

    /// <summary>
    /// refresh datasource
    /// </summary>
    public void RequestRefreshDataList(System.Action onReflushFinished)
    {
        // Both request kinds share mDataLoadLeftTime, so a new request restarts the one-second
        // wait.
        this.mDataLoadLeftTime = 1f;

        this.mOnRefreshFinished = onReflushFinished;
        this.mIsWaittingRefreshData = true;
    }

    /// <summary>
    /// load more
    /// </summary>
    public void RequestLoadMoreDataList(int loadCount, System.Action onLoadMoreFinished)
    {
        this.mLoadMoreCount = loadCount;
        this.mDataLoadLeftTime = 1f;

        this.mOnLoadMoreFinished = onLoadMoreFinished;
        this.mIsWaitLoadingMoreData = true;
    }

    /// <summary>
    /// simulate to request cors in backgroud
    /// </summary>
    public void Update()
    {
        // A pending refresh is served before a pending load-more. The load-more then fires on a
        // following frame, because the shared timer is already at or below zero.
        if (mIsWaittingRefreshData)
        {
            mDataLoadLeftTime -= Time.deltaTime;
            if (mDataLoadLeftTime <= 0)
            {
                mIsWaittingRefreshData = false;
                DoRefreshDataSource();
                if (mOnRefreshFinished != null)
                {
                    mOnRefreshFinished();
                }
            }
        }
        else if (mIsWaitLoadingMoreData)
        {
            mDataLoadLeftTime -= Time.deltaTime;
            if (mDataLoadLeftTime <= 0)
            {
                mIsWaitLoadingMoreData = false;
                DoLoadMoreDataSource();
                if (mOnLoadMoreFinished != null)
                {
                    mOnLoadMoreFinished();
                }
            }
        }
    }

    /// <summary>
    /// set total data count
    /// </summary>
    public void SetDataTotalCount(int count)
    {
        mTotalDataCount = count;
        DoRefreshDataSource();
    }

    public void DoRefreshDataSource()
    {
        // Full rebuild: old rows are dropped, and one row is made for each listItemCollect entry,
        // in order. The catalog is queried with id2 as the item id.
        mItemDataList.Clear();
        mTotalDataCount = listItemCollect.Count;
        foreach (DataItemInfo2 item in listItemCollect)
        {
            ItemData itemData = new ItemData();
            itemData.id = item.id;
            itemData.id2 = item.id2;
            itemData.typeItem = item.typeItem;
            ItemInfo itemInfo = DataControl.Ins.dataItem.FindItem(item.id2, item.typeItem, item.typeItemDetail);
            itemData.itemInfo = itemInfo;
            DataItemInfo itemInfo2 = DataControl.Ins.dataItem.FindListItem(item.id2, item.typeItem);
            if (itemInfo2 != null)
            {
                itemData.nameItem = itemInfo2.mName;
            }
            itemData.level = item.level;
            mItemDataList.Add(itemData);
        }
    }

    /// <summary>
    /// Appends up to mLoadMoreCount rows, the entries of listItemCollect after those already listed.
    /// </summary>
    private void DoLoadMoreDataSource()
    {
        // Example: with 20 rows listed, a page of 20 and 33 collected entries, indexes 20 to 32
        // are added (13 rows), and the remaining iterations add nothing.
        int currentCount = mItemDataList.Count;
        for (int i = 0; i < mLoadMoreCount; ++i)
        {
            int j = i + currentCount;
            mTotalDataCount = listItemCollect.Count;
            if (j < listItemCollect.Count)
            {
                ItemData itemData = new ItemData();
                itemData.id = listItemCollect[j].id;
                itemData.id2 = listItemCollect[j].id2;
                itemData.typeItem = listItemCollect[j].typeItem;
                ItemInfo itemInfo = DataControl.Ins.dataItem.FindItem(listItemCollect[j].id2, listItemCollect[j].typeItem, listItemCollect[j].typeItemDetail);

                itemData.itemInfo = itemInfo;

                DataItemInfo itemInfo2 = DataControl.Ins.dataItem.FindListItem(listItemCollect[j].id2, listItemCollect[j].typeItem);
                if (itemInfo2 != null)
                {
                    itemData.nameItem = itemInfo2.mName;
                }
                itemData.level = listItemCollect[j].level;
                mItemDataList.Add(itemData);
            }
        }
    }
}
