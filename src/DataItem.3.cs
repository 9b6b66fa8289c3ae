/*
 * ScriptableObject catalog of item definitions. Each DataItemInfo entry carries an id, type, map
 * and name plus a list of ItemInfo variants that differ by rarity, and the asset also holds skill
 * data and effect descriptions. Every lookup is a linear scan in list order, so the first match
 * wins and later duplicates are never returned. Two FindItem overloads roll a number from 1 to 100
 * against the percentages n and r to pick a variant or a rarity.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DataItem", menuName = "DataGame/Data Item", order = 1)]
public class DataItem : ScriptableObject
{
    public List<DataItemInfo> list;
    public DataSkillInfo[] listSkillItem;
    public List<EffectInfo> listEffect;

    public DataItem()
    {
        if (list == null)
        {
            list = new List<DataItemInfo>();
        }
    }

    /// <summary>
    /// Returns the description of the first effect with this id, or the literal "None" when none
    /// matches.
    /// </summary>
    public string FindEffect(int id)
    {
        for (int i = 0; i < listEffect.Count; i++)
        {
            if (listEffect[i].id == id)
                return listEffect[i].des;
        }
        return "None";
    }

    /// <summary>
    /// Items for one map that the given hero can use: its own weapon type plus every crystal and
    /// skin. A hero type not covered by the switch adds nothing.
    /// </summary>
    public List<DataItemInfo> FindItemMap(int map,HeroType heroType)
    {
        List<DataItemInfo> temps = new List<DataItemInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            if(list[i].map==map)
            {
                switch (heroType)
                {
                    case HeroType.Player1:
                        if (list[i].typeItem == TypeItem.WeaponSword||list[i].typeItem==TypeItem.Crytal|| list[i].typeItem == TypeItem.Skin)
                            temps.Add(list[i]);
                        break;
                    case HeroType.Player2:
                        if (list[i].typeItem == TypeItem.Crytal || list[i].typeItem == TypeItem.Skin || list[i].typeItem == TypeItem.WeaponHammer)
                            temps.Add(list[i]);
                        break;
                    case HeroType.Player3:
                        if (list[i].typeItem == TypeItem.Crytal || list[i].typeItem == TypeItem.Skin || list[i].typeItem == TypeItem.WeaponBow)
                            temps.Add(list[i]);
                        break;
                    case HeroType.Player4:
                        if (list[i].typeItem == TypeItem.Crytal || list[i].typeItem == TypeItem.Skin || list[i].typeItem == TypeItem.WeaponSpear)
                            temps.Add(list[i]);
                        break;
                    case HeroType.Player5:
                        if (list[i].typeItem == TypeItem.Crytal || list[i].typeItem == TypeItem.Skin || list[i].typeItem == TypeItem.WeaponDagger)
                            temps.Add(list[i]);
                        break;
                }
            }
        }
        return temps;
    }

    /// <summary>
    /// Uses the first entry whose mName contains nameItem as a substring. n and r are percent
    /// thresholds on a roll from 1 to 100: with n = 60 and r = 30, rolls 1 to 60 return variant 0,
    /// 61 to 90 variant 1, and 91 to 100 variant 2, so that entry needs three variants. Each name
    /// checked before the match is logged.
    /// </summary>
    public ItemInfo FindItem(string nameItem, int n, int r, int l)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].mName.Contains(nameItem))
            {
                int rnd = UnityEngine.Random.Range(1, 101);

                if (rnd <= n)
                    return list[i].list[0];
                else if (rnd <= n + r)
                    return list[i].list[1];
                else
                    return list[i].list[2];
            }
            else
            {
                Debug.Log(list[i].mName);
                Debug.Log(nameItem);
            }
        }
        return null;
    }

    /// <summary>
    /// Exact match on type and id, then the first variant of the requested rarity; null when no
    /// entry provides both.
    /// </summary>
    public ItemInfo FindItem(int id, TypeItem typeItem, TypeItemDetail typeItemDetail)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (typeItem == list[i].typeItem && list[i].id == id)
            {
                for (int j = 0; j < list[i].list.Count; j++)
                {
                    if (typeItemDetail == list[i].list[j].typeItemDetail)
                    {
                        return list[i].list[j];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on id alone across all types; entries with that id are tried in order until one has
    /// a variant of the rarity.
    /// </summary>
    public ItemInfo FindItem(int id, TypeItemDetail typeItemDetail)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == id)
            {
                for (int j = 0; j < list[i].list.Count; j++)
                {
                    if (typeItemDetail == list[i].list[j].typeItemDetail)
                    {
                        return list[i].list[j];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Rolls a rarity separately for each entry of the type. With n = 70 and r = 20, rolls 1 to 70
    /// give Normal, 71 to 90 give Rare, and higher rolls give Legendary. Every variant of the
    /// rolled rarity is added, so one entry may add none or several.
    /// </summary>
    public List<ItemInfo> FindItem(TypeItem typeItem, int n, int r)
    {
        List<ItemInfo> f = new List<ItemInfo>();

        for (int i = 0; i < list.Count; i++)
        {
            if (typeItem == list[i].typeItem)
            {
                TypeItemDetail typeItemDetail = TypeItemDetail.Normal;
                int rnd = Random.Range(1, 101);

                if (rnd <= n)
                    typeItemDetail = TypeItemDetail.Normal;
                else if (rnd <= n + r)
                    typeItemDetail = TypeItemDetail.Rare;
                else
                    typeItemDetail = TypeItemDetail.Legendary;

                for (int j = 0; j < list[i].list.Count; j++)
                {
                    if (typeItemDetail == list[i].list[j].typeItemDetail)
                    {
                        f.Add(list[i].list[j]);
                    }
                }
            }
        }

        return f;
    }

    public DataItemInfo FindListItem(int id, TypeItem typeItem)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (typeItem == list[i].typeItem && list[i].id == id)
            {
                return list[i];

            }
        }
        return null;
    }
}
