/*
 * Serializable save models. DataItem2 is the list of owned items stored in DataItem.json,
 * DataItemInfo2 is one owned item, and EffectInfo pairs an id with a description.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class DataItem2
{
    public List<DataItemInfo2> listData;

    public DataItem2()
    {
        // Keeps listData non-null on a fresh instance, so callers can Add to it straight away.
        if (listData == null)
        {
            listData = new List<DataItemInfo2>();
        }
    }

    public DataItemInfo2 FindItem(int id)
    {
        for (int i = 0, n = listData.Count; i < n; i++)
        {
            if (listData[i].id == id)
            {
                return listData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Assumes the last entry holds the highest id, which appends through GetNextId keep true. Ids
    /// [1, 2, 5] give 6, and an empty list gives 1.
    /// </summary>
    public int GetNextId()
    {
        if (listData.Count == 0)
        {
            return 1;
        }

        return listData[listData.Count - 1].id + 1;
    }

}

[System.Serializable]
public class DataItemInfo2
{
    public int id;
    public int id2;
    public TypeItem typeItem;
    public TypeItemDetail typeItemDetail;
    public int level;
    public bool isEquip;
    /// <summary>
    /// The constructor leaves isEquip false.
    /// </summary>
    public DataItemInfo2(int id, int id2, TypeItem typeItem, TypeItemDetail typeItemDetail, int level)
    {
        this.id = id;
        this.id2 = id2;
        this.typeItem = typeItem;
        this.typeItemDetail = typeItemDetail;
        this.level = level;
    }
}

[System.Serializable]
public class EffectInfo
{
    public int id;
    public string des;
}
