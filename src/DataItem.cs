/*
 * Serializable data shapes for the item catalogue: one ItemInfo per item grade, carrying prices,
 * base stats and display assets, and grouped by kind in DataItemInfo. A new DataItemInfo starts
 * with three placeholder entries, one each for Normal, Rare and Legendary. ItemUpgradeInfo,
 * DataItemInfoUpgrade and DataSkillInfo hold per-level upgrade values and shop skill entries.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemInfo
{
    public int id;
    public int idEffect;
    public TypeItem typeItem;
    public string nameShot;
    public string nameItem;
    public SkinPlayer skin;
    public Sprite icon;
    public TypeItemDetail typeItemDetail;
    public int coin;
    public int gem;

    public int map;

    public float minDamage;
    public float minHp;
    public float minCritHit;
    public float minCritRate;
    /// <summary>
    /// Defaults to 1, whichever constructor runs.
    /// </summary>
    public int levelUnlock = 1;

    public ItemInfo()
    {
    }

    /// <summary>
    /// Makes an empty entry of the given grade; used to seed a new group.
    /// </summary>
    public ItemInfo(TypeItemDetail typeItem)
    {
        typeItemDetail = typeItem;
        levelUnlock = 1;
    }
}

[System.Serializable]
public class ItemUpgradeInfo
{
    public int level;
    public float damageUp;
    public float hpUp;
    public float critHitUp;
    public float critRateUp;
    public int cost;
}

[System.Serializable]
public class DataItemInfoUpgrade
{
    public int level;
    public int damage;
    public int critHit;
    public int critRate;
    public int gold;
}


[System.Serializable]
public class DataSkillInfo
{
    public int id;
    public string nameItem;
    public Sprite icon;
    public string des;
    public int coin;
}


[System.Serializable]
public class DataItemInfo
{
    public int id;
    public TypeItem typeItem;
    public string mName;
    public List<ItemInfo> list;
    public int map;

    public DataItemInfo()
    {
        // The field has no initializer, so it is null here, and a new group starts with three
        // entries in the order Normal, Rare, Legendary.
        if (list == null)
        {
            list = new List<ItemInfo>();
            list.Add(new ItemInfo(TypeItemDetail.Normal));
            list.Add(new ItemInfo(TypeItemDetail.Rare));
            list.Add(new ItemInfo(TypeItemDetail.Legendary));
        }
    }
}
