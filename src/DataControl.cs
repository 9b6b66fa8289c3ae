/*
 * Keeps one scene-surviving store of the item catalogue, hero list, upgrade ratios and experience
 * table, plus the helpers that turn them into game values. GetEquipUpgrade loads the saved item
 * inventory, resolves each set slot of a hero to its catalogue entry, and sums the four per-kind
 * Get*Upgrade results, each a percentage of GameManager.GetResultItem. The hero helpers search
 * dataHero.listHeroes by type and read or save the isUnlock and level fields of its saved part.
 * The coin and gem methods load DataCoin.json on every call and write it back only when a change
 * is accepted, so no balance is cached here.
 */
using System.Collections.Generic;
using extension;
using UnityEngine;

public class DataControl : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; other code reaches the data through it.
    /// </summary>
    public static DataControl Ins;

    /// <summary>
    /// Experience needed per level, read at index level - 1 by GetNextExp.
    /// </summary>
    public float[] listNextExp;

    public ItemInfoUpgrade dataItemUpgrade;

    public DataItem dataItem;
    public HeroesData dataHero;

    /// <summary>
    /// The first instance keeps itself across scene loads; any later instance destroys its own
    /// GameObject, so only one copy stays loaded.
    /// </summary>
    private void Awake()
    {
        if (Ins == null)
        {
            Ins = this;
            DontDestroyOnLoad(this);
        }
        else if (Ins != this)
        {
            Destroy(this.gameObject);
        }
    }

    [ContextMenu("Update Exp")]
    public void UpdateDataExp()
    {
        // Editor action: fills each entry from index 39 up to, but not including, the last one as
        // the previous value times the ratio of the two before it. For example, with [37]=100 and
        // [38]=200, [39] becomes 200*(200/100)=400. Entries 37 and 38 must already be set and
        // nonzero.
        for (int i = 39; i < listNextExp.Length - 1; i++)
        {
            listNextExp[i] = (listNextExp[i - 1] * (listNextExp[i - 1] / listNextExp[i - 2]));
            print(listNextExp[i]);
            print(listNextExp[i - 1]);
            print(listNextExp[i - 2]);
        }

    }

    /// <summary>
    /// Sell price from the catalogue coin value. Integer division happens before the grade factor,
    /// so coin 250 at level 3 gives 750/10=75 for Normal, 90 for Rare and 112 for Legendary (112.5
    /// truncated). An item missing from the catalogue sells for 10, and any other grade returns 0.
    /// </summary>
    public long GetSellItem(int id, TypeItemDetail typeItemDetail, int level)
    {
        ItemInfo itemInfo = dataItem.FindItem(id, typeItemDetail);
        if (itemInfo == null)
        {
            return 10;
        }
        switch (typeItemDetail)
        {
            case TypeItemDetail.Normal:
                return (itemInfo.coin * level / 10);
            case TypeItemDetail.Rare:
                return (long)((itemInfo.coin * level / 10) * 1.2f);
            case TypeItemDetail.Legendary:
                return (long)((itemInfo.coin * level / 10) * 1.5f);
        }

        return 0;
    }

    /// <summary>
    /// Every item kind except crystal and skin gets 80% of the weapon-ratio result, truncated to
    /// int. The item's saved level is passed in as level - 1.
    /// </summary>
    public int GetDamageUpgrade(TypeItem typeItem, ItemInfo itemInfo, int level)
    {
        if (typeItem != TypeItem.Crytal && typeItem != TypeItem.Skin)
            return (int)((GameManager.GetResultItem(level - 1, (int)itemInfo.minDamage, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioDamage) * 80) / 100.0f);
        else
            return 0;
    }
    /// <summary>
    /// Skins add no crit hit. Crystals get 20% with the other-upgrade ratio, and every other kind
    /// gets 50% with the weapon ratio.
    /// </summary>
    public int GetHitUpgrade(TypeItem typeItem, ItemInfo itemInfo, int level)
    {
        if (typeItem == TypeItem.Skin)
        {
            return 0;
        }
        if (typeItem != TypeItem.Crytal)
            return (int)((GameManager.GetResultItem(level - 1, (int)itemInfo.minCritHit, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioHit) * 50) / 100.0f);
        else
            return (int)((GameManager.GetResultItem(level - 1, (int)itemInfo.minCritHit, DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioHit) * 20) / 100.0f);
    }
    /// <summary>
    /// Skins add no crit rate. Crystals get 20% with the other-upgrade ratio, while weapons get the
    /// full result with no percentage cut.
    /// </summary>
    public int GetRateUpgrade(TypeItem typeItem, ItemInfo itemInfo, int level)
    {
        if (typeItem == TypeItem.Skin)
        {
            return 0;
        }
        if (typeItem != TypeItem.Crytal)
            return GameManager.GetResultItem(level - 1, (int)itemInfo.minCritRate, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioRate);
        else
            return (int)((GameManager.GetResultItem(level - 1, (int)itemInfo.minCritRate, DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioRate) * 20) / 100.0f);
    }
    /// <summary>
    /// Only crystals and skins add hp, at 50% with the weapon ratio. The same percentages are used
    /// by ShopItemInfo.SetItemData to display shop values.
    /// </summary>
    public int GetHpUpgrade(TypeItem typeItem, ItemInfo itemInfo, int level)
    {
        if (typeItem == TypeItem.Crytal || typeItem == TypeItem.Skin)
            return (int)((GameManager.GetResultItem(level - 1, (int)itemInfo.minHp, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratiohp) * 50) / 100.0f);
        else
            return 0;
    }

    /// <summary>
    /// Damage, hp, crit hit and crit rate that the items the hero's save lists as equipped add, as
    /// the level (PlayerControl) adds them.
    /// </summary>
    public float[] GetEquipUpgrade(HeroInfo2 heroInfo2)
    {
        // Starts at zero, so a hero with no set slots gets all zeros.
        float[] up = new float[4];
        DataItem2 dataItem2 = null;
        // Reloads the inventory save on each call, so changes saved since the last call are picked
        // up.
        Utils.LoadGameData("DataItem.json", ref dataItem2, "pass");
        for (int i = 0; i < heroInfo2.slotItems.Length; i++)
        {
            // An unset slot skips both lookups and adds nothing.
            DataItemInfo2 itemInfo2 = heroInfo2.slotItems[i].isSet ? dataItem2.FindItem(heroInfo2.slotItems[i].id) : null;
            // The catalogue entry supplies the base stats, and the saved inventory level scales
            // them.
            ItemInfo itemInfo = itemInfo2 != null ? dataItem.FindItem(itemInfo2.id2, itemInfo2.typeItem, itemInfo2.typeItemDetail) : null;
            if (itemInfo != null)
            {
                up[0] += GetDamageUpgrade(itemInfo2.typeItem, itemInfo, itemInfo2.level);
                up[1] += GetHpUpgrade(itemInfo2.typeItem, itemInfo, itemInfo2.level);
                up[2] += GetHitUpgrade(itemInfo2.typeItem, itemInfo, itemInfo2.level);
                up[3] += GetRateUpgrade(itemInfo2.typeItem, itemInfo, itemInfo2.level);
            }
        }
        return up;
    }

    public float GetNextExp(int level)
    {
        // Level 1 reads index 0; level 0, or a level past the table's length, throws
        // IndexOutOfRangeException.
        return listNextExp[level - 1];
    }


    #region Hero
    /// <summary>
    /// Checks the HeroType values 0 to 5 and counts those that both exist and are unlocked.
    /// </summary>
    public int CountHeroUnlock()
    {
        int count = 0;

        for (int i = 0; i < 6; i++)
        {
            if (FindHeroUnlock((HeroType)i) != null)
            {
                count++;
            }
        }

        return count;
    }

    public bool UnLockHero(HeroType heroType)
    {
        int indexHero = dataHero.GetIndexHero(heroType);


        // Reloads the entry's saved part from its file before any change is considered.
        Utils.LoadGameData<HeroInfo2>(dataHero.listHeroes[indexHero].fileDataHero, ref dataHero.listHeroes[indexHero].heroInfo2, "pass");
        HeroInfo hero = FindHero(heroType);
        bool status = false;

        if (status)
        {
            dataHero.listHeroes[indexHero].heroInfo2.isUnlock = true;
            Utils.SaveData<HeroInfo2>(dataHero.listHeroes[indexHero].fileDataHero, dataHero.listHeroes[indexHero].heroInfo2, true, "pass");

        }


        return status;
    }

    /// <summary>
    /// Builds a new list on each call, in list order.
    /// </summary>
    public List<HeroInfo> FindAllHeroUnlock()
    {
        List<HeroInfo> listHeroUnlock = new List<HeroInfo>();

        for (int i = 0; i < dataHero.listHeroes.Count; i++)
        {
            if (dataHero.listHeroes[i].heroInfo2.isUnlock)
            {
                listHeroUnlock.Add(dataHero.listHeroes[i]);
            }
        }

        return listHeroUnlock;
    }

    /// <summary>
    /// Reads the first entry of that type; returns false when there is none.
    /// </summary>
    public bool GetHeroUnlock(HeroType typeHero)
    {
        for (int i = 0; i < dataHero.listHeroes.Count; i++)
        {
            if (dataHero.listHeroes[i].heroType == typeHero)
            {
                return dataHero.listHeroes[i].heroInfo2.isUnlock;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search returning the first entry of that type, or null.
    /// </summary>
    public HeroInfo FindHero(HeroType typeHero)
    {

        for (int i = 0; i < dataHero.listHeroes.Count; i++)
        {
            if (dataHero.listHeroes[i].heroType == typeHero)
            {
                return dataHero.listHeroes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Stops at the first entry of the type, so a locked match returns null even if a later entry
    /// of the same type is unlocked.
    /// </summary>
    public HeroInfo FindHeroUnlock(HeroType typeHero)
    {

        for (int i = 0; i < dataHero.listHeroes.Count; i++)
        {
            if (dataHero.listHeroes[i].heroType == typeHero)
            {
                if (dataHero.listHeroes[i].heroInfo2.isUnlock)
                    return dataHero.listHeroes[i];
                else return null;
            }
        }
        return null;
    }


    /// <summary>
    /// Same search as FindHero; it returns the in-memory entry and reads no file.
    /// </summary>
    public HeroInfo LoadDataHero(HeroType typeHero)
    {

        for (int i = 0; i < dataHero.listHeroes.Count; i++)
        {
            if (dataHero.listHeroes[i].heroType == typeHero)
            {
                return dataHero.listHeroes[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Updates and saves only the first entry of the given type. The save is written even when
    /// neither flag changes anything.
    /// </summary>
    public void SaveDataHero(HeroType typeHero, bool levelUp, bool unlock = false)
    {
        for (int i = 0; i < dataHero.listHeroes.Count; i++)
        {

            if (dataHero.listHeroes[i].heroType == typeHero)
            {
                // Only sets the unlock flag, so a level-up call with the default argument keeps it.
                dataHero.listHeroes[i].heroInfo2.isUnlock |= unlock;
                if (levelUp)
                {
                    // Level-ups stop at maxLevel; a hero already at the cap is saved unchanged.
                    if (dataHero.listHeroes[i].heroInfo2.currentLevel < dataHero.listHeroes[i].maxLevel)
                        dataHero.listHeroes[i].heroInfo2.currentLevel++;
                }

                Utils.SaveData<HeroInfo2>(dataHero.listHeroes[i].fileDataHero, dataHero.listHeroes[i].heroInfo2, true, "pass");
                break;
            }
        }
    }

    #endregion

    #region Coin & gem
    /// <summary>
    /// A zero or positive amount is always added. A negative amount is applied only if the balance
    /// covers it: with 50 gems, -80 returns false and nothing is saved.
    /// </summary>
    public bool SaveDataGem(long gem, bool isPlayAudio = true)
    {
        DataCoin dataCoin = null;
        Utils.LoadGameData<DataCoin>("DataCoin.json", ref dataCoin, "pass");
        if (gem >= 0)
        {
            dataCoin.gem += gem;
        }
        else if (dataCoin.gem >= Mathf.Abs(gem))
        {
            dataCoin.gem += gem;
        }
        else
        {
            return false;

        }

        // Reached only on an accepted change, so a refused spend leaves the file as it was.
        Utils.SaveData<DataCoin>("DataCoin.json", dataCoin, true, "pass");
        return true;
    }

    /// <summary>
    /// Same rules as SaveDataGem, applied to the coin balance in the same file.
    /// </summary>
    public bool SaveDataCoin(long coin, bool isPlayAudio = true)
    {
        DataCoin dataCoin = null;
        Utils.LoadGameData<DataCoin>("DataCoin.json", ref dataCoin, "pass");
        if (coin >= 0)
        {
            dataCoin.coin += coin;
        }
        else if (dataCoin.coin >= Mathf.Abs(coin))
        {

            dataCoin.coin += coin;
        }
        else
        {
            return false;

        }

        Utils.SaveData<DataCoin>("DataCoin.json", dataCoin, true, "pass");
        return true;

    }

    /// <summary>
    /// true returns coins and false returns gems, both from a fresh load of the file.
    /// </summary>
    public long GetDataCoin(bool coin)
    {
        DataCoin dataCoin = null;
        Utils.LoadGameData<DataCoin>("DataCoin.json", ref dataCoin, "pass");
        return coin ? dataCoin.coin : dataCoin.gem;
    }

    #endregion

}
