/*
 * Drives one slot in the equipment bag grid. It holds a bag entry's ids, type, level and ItemInfo,
 * draws its frame, icon and "+level" label, and reacts to clicks. Clicks go through the shared
 * CanvasMenu.Ins.equip.equipStatic state: they move its selection marker, set itemSelect, refresh
 * the DetailItemUI panel and gate the equip button by hero type. A slot counts as locked while
 * imgLock is active, as empty while content is hidden, and as filled after Init. The Get*Upgrade
 * and GetCostUpgrade methods turn the level into stat and coin values from the
 * DataControl.Ins.dataItemUpgrade tables, and Equip writes this slot into one of three itemEquip
 * entries.
 */
using extension;
using UnityEngine;
using UnityEngine.UI;

public class BagItem : MonoBehaviour
{
    /// <summary>
    /// Its active state is what marks the slot as locked: OnClickBtn and Init test
    /// imgLock.activeInHierarchy, not a flag.
    /// </summary>
    public GameObject imgLock;
    /// <summary>
    /// Shown only while the slot holds an item; OnClickBtn treats a hidden content as an empty
    /// slot.
    /// </summary>
    public GameObject content;

    public TypeItem typeItem;
    public TypeItemDetail typeItemDetail;
    public Image imgItem;
    /// <summary>
    /// Anchor whose world position the selection and equipped markers are moved to.
    /// </summary>
    public Transform select;
    public int itemIndex;
    public string nameItem;
    public Text txtName;
    public Text txtAdd;
    Button btn;
    [HideInInspector] public ItemInfo itemInfo;
    public int level;
    /// <summary>
    /// Set true only by Init on an unlocked slot; Lock, UnLock, SetEmty and OnDisable all clear it.
    /// </summary>
    public bool isSet;
    /// <summary>
    /// The id and id2 pair identifies the bag entry, and every equip comparison in this class
    /// matches both.
    /// </summary>
    public int id { get; set; }
    public int id2 { get; set; }
    public int index;
    public int index2;
    /// <summary>
    /// Frame sprites: index 0 for an empty or locked slot, and 1 to 3 for Normal, Rare and any
    /// other rarity, so at least four entries are needed.
    /// </summary>
    public Sprite[] iconItem;
    public Toggle toggleTick;

    /// <summary>
    /// True when this item is the one held in the itemEquip slot of the current tab. Tabs 0, 1 and
    /// 2 match the slots Equip fills for weapons, skins and crystals, and any other tab value or a
    /// null slot gives false.
    /// </summary>
    public bool IsEquip()
    {
        if (CanvasMenu.Ins.equip.equipStatic.currTab == 0)
        {
            if (CanvasMenu.Ins.equip.equipStatic.itemEquip[0] != null && CanvasMenu.Ins.equip.equipStatic.itemEquip[0].id == id && CanvasMenu.Ins.equip.equipStatic.itemEquip[0].id2 == id2)
                return true;
        }
        if (CanvasMenu.Ins.equip.equipStatic.currTab == 1)
        {
            if (CanvasMenu.Ins.equip.equipStatic.itemEquip[1] != null && CanvasMenu.Ins.equip.equipStatic.itemEquip[1].id == id && CanvasMenu.Ins.equip.equipStatic.itemEquip[1].id2 == id2)
                return true;
        }
        if (CanvasMenu.Ins.equip.equipStatic.currTab == 2)
        {
            if (CanvasMenu.Ins.equip.equipStatic.itemEquip[2] != null && CanvasMenu.Ins.equip.equipStatic.itemEquip[2].id == id && CanvasMenu.Ins.equip.equipStatic.itemEquip[2].id2 == id2)
                return true;
        }
        return false;
    }

    private void Start()
    {
        // The Button is fetched here, and since the listener is added in Start it is bound once
        // per component.
        if (btn == null)
        {
            btn = GetComponent<Button>();
        }

        btn.onClick.AddListener(OnClickBtn);
    }

    public void OnClickBtn()
    {

        // Three cases: an unlocked, filled slot selects the item; an unlocked, empty slot clears
        // the selection; a locked slot opens the buy-slot popup.
        if (!imgLock.activeInHierarchy)
        {
            if (content.activeInHierarchy)
            {
                CanvasMenu.Ins.equip.equipStatic.imgSelect.SetActive(true);
                // The shared marker is reparented under this slot so it follows the slot in the
                // grid, then placed on the select anchor.
                CanvasMenu.Ins.equip.equipStatic.imgSelect.transform.parent = this.transform;
                CanvasMenu.Ins.equip.equipStatic.imgSelect.transform.position = select.position;
                CanvasMenu.Ins.equip.equipStatic.itemSelect = this;

                // Selecting the item that is already equipped disables the equip button, and the
                // detail panel is still refreshed before the early return below.
                if (CanvasMenu.Ins.equip.equipStatic.curEquip.id == id && CanvasMenu.Ins.equip.equipStatic.curEquip.id2 == id2)
                {
                    CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = false;
                }
                else
                    CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = true;

                // DetailItemUI reads itemSelect, which is set just above, so this call has to come
                // after that assignment.
                CanvasMenu.Ins.equip.equipStatic.detailGo.GetComponent<DetailItemUI>().Init(level);
                if (!CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable)
                    return;
                // Each hero may equip only its own weapon type plus crystals and skins; for
                // example, Player3 selecting a WeaponHammer disables the button. A hero type not
                // listed leaves the button enabled.
                switch (MapControl.Ins.heroType)
                {
                    case HeroType.Player1:
                        if (typeItem == TypeItem.WeaponSword || typeItem == TypeItem.Crytal || typeItem == TypeItem.Skin)
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = true;
                        else
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = false;
                        break;
                    case HeroType.Player2:
                        if (typeItem == TypeItem.WeaponHammer || typeItem == TypeItem.Crytal || typeItem == TypeItem.Skin)
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = true;
                        else
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = false;
                        break;
                    case HeroType.Player3:
                        if (typeItem == TypeItem.WeaponBow || typeItem == TypeItem.Crytal || typeItem == TypeItem.Skin)
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = true;
                        else
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = false;
                        break;
                    case HeroType.Player4:
                        if (typeItem == TypeItem.WeaponSpear || typeItem == TypeItem.Crytal || typeItem == TypeItem.Skin)
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = true;
                        else
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = false;
                        break;
                    case HeroType.Player5:
                        if (typeItem == TypeItem.WeaponDagger || typeItem == TypeItem.Crytal || typeItem == TypeItem.Skin)
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = true;
                        else
                            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = false;
                        break;
                }

            }
            else
            {
                // Empty slot: the marker is hidden, and Init(-1) hides the detail content.
                CanvasMenu.Ins.equip.equipStatic.imgSelect.SetActive(false);
                CanvasMenu.Ins.equip.equipStatic.detailGo.GetComponent<DetailItemUI>().Init(-1);
            }
        }
        else
        {
            if (imgLock.activeInHierarchy)
            {
                CanvasMenu.Ins.equip.equipStatic.buySlotItem.SetActive(true);
            }
        }
    }

    /// <summary>
    /// For non-crystal, non-skin items, GetResultItem gets level - 1 as the index, the base
    /// minDamage and the ratio table, and the result is scaled by 0.8 and truncated, so 126 becomes
    /// 100. With isLevelUp the index is level, a preview of the next level, unless level has
    /// reached the table length; then level - 1 is kept and the current value repeats.
    /// </summary>
    public int GetDamageUpgrade(bool isLevelUp = false)
    {
        if (typeItem != TypeItem.Crytal && typeItem != TypeItem.Skin)
        {
            float ratio = 0.8f;

            if (!isLevelUp)
                return (int)(CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minDamage, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioDamage) * ratio);
            else
            {
                if (level < DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioDamage.Length)
                    return (int)(CanvasMenu.GetResultItem(level, (int)itemInfo.minDamage, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioDamage) * ratio);
                else
                    return (int)(CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minDamage, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioDamage) * ratio);
            }
        }
        return 0;
    }

    /// <summary>
    /// Uses the same index scheme as GetDamageUpgrade. Skins give 0, weapons scale
    /// weaponUpgrade.ratioHit by 0.5, and crystals scale otherUpgrade.ratioHit by 0.2, each
    /// truncated by the int cast.
    /// </summary>
    public int GetHitUpgrade(bool isLevelUp = false)
    {
        if (typeItem == TypeItem.Skin)
            return 0;
        if (typeItem != TypeItem.Crytal)
        {
            float ratio = 0.5f;
            if (!isLevelUp)
                return (int)(CanvasMenu.GetResultItem(level-1, (int)itemInfo.minCritHit, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioHit) * ratio);
            else
            {
                if (level < DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioHit.Length)
                    return (int)(CanvasMenu.GetResultItem(level, (int)itemInfo.minCritHit, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioHit) * ratio);
                else
                    return (int)(CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minCritHit, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioHit) * ratio);
            }
        }
        else
        {
            float ratio = 0.2f;
            if (!isLevelUp)
                return (int)(CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minCritHit, DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioHit) * ratio);
            else
            {
                if (level < DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioHit.Length)
                    return (int)(CanvasMenu.GetResultItem(level, (int)itemInfo.minCritHit, DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioHit) * ratio);
                else
                    return (int)(CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minCritHit, DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioHit) * ratio);
            }
        }
    }

    /// <summary>
    /// Weapons return the GetResultItem value unscaled, crystals scale the otherUpgrade.ratioRate
    /// result by 0.2, and skins give 0. The isLevelUp index rule matches GetDamageUpgrade.
    /// </summary>
    public int GetRateUpgrade(bool isLevelUp = false)
    {
        if (typeItem == TypeItem.Skin)
            return 0;
        if (typeItem != TypeItem.Crytal)
        {
            if (!isLevelUp)
                return CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minCritRate, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioRate);
            else
            {
                if (level < DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioRate.Length)
                    return CanvasMenu.GetResultItem(level, (int)itemInfo.minCritRate, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioRate);
                else
                    return CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minCritRate, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratioRate);
            }
        }
        else
        {
            float ratio = 0.2f;
            if (!isLevelUp)
                return (int)(CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minCritRate, DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioRate) * ratio);
            else
            {
                if (level < DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioRate.Length)
                    return (int)(CanvasMenu.GetResultItem(level, (int)itemInfo.minCritRate, DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioRate) * ratio);
                else
                    return (int)(CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minCritRate, DataControl.Ins.dataItemUpgrade.otherUpgrade.ratioRate) * ratio);
            }
        }
    }

    /// <summary>
    /// Only crystals and skins carry Hp; both read weaponUpgrade.ratiohp and are halved, and every
    /// weapon type returns 0.
    /// </summary>
    public int GetHpUpgrade(bool isLevelUp = false)
    {
        if (typeItem == TypeItem.Crytal || typeItem == TypeItem.Skin)
        {
            float ratio = 0.5f;
            if (!isLevelUp)
                return (int)(CanvasMenu.GetResultItem(level-1, (int)itemInfo.minHp, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratiohp) * ratio);
            else
            {
                if (level < DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratiohp.Length)
                    return (int)(CanvasMenu.GetResultItem(level, (int)itemInfo.minHp, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratiohp) * ratio);
                else
                    return (int)(CanvasMenu.GetResultItem(level - 1, (int)itemInfo.minHp, DataControl.Ins.dataItemUpgrade.weaponUpgrade.ratiohp) * ratio);
            }

        }
        return 0;
    }

    /// <summary>
    /// Coin cost to upgrade from the current level. It is 0 once level passes the end of the coin
    /// table: the weapon one, or the other one for crystals.
    /// </summary>
    public long GetCostUpgrade()
    {
        // Example: with a 10-entry coin table, level 9 costs coin[9] and level 10 returns 0. Skins
        // use the weapon table, since only Crytal selects the other one.
        if (level > (typeItem != TypeItem.Crytal ? DataControl.Ins.dataItemUpgrade.weaponUpgrade : DataControl.Ins.dataItemUpgrade.otherUpgrade).coin.Length - 1)
            return 0;
        if (typeItem != TypeItem.Crytal)
            return DataControl.Ins.dataItemUpgrade.weaponUpgrade.coin[level];
        else
            return DataControl.Ins.dataItemUpgrade.otherUpgrade.coin[level];
    }

    /// <summary>
    /// Writes this item into itemEquip by type: crystal to 2, skin to 1, anything else to 0. The
    /// same index picks which imgEquip marker stays active; the others are hidden, and the one kept
    /// moves under this slot at the select anchor.
    /// </summary>
    public void Equip()
    {
        int n = 0;
        switch (typeItem)
        {
            case TypeItem.Crytal:
                CanvasMenu.Ins.equip.equipStatic.itemEquip[2] = this;
                n = 2;
                break;
            case TypeItem.Skin:
                CanvasMenu.Ins.equip.equipStatic.itemEquip[1] = this;
                n = 1;
                break;
            default:
                n = 0;
                CanvasMenu.Ins.equip.equipStatic.itemEquip[0] = this;
                break;
        }

        // curEquip now holds this item's ids, so the comparison below matches and leaves the equip
        // button disabled.
        CanvasMenu.Ins.equip.equipStatic.curEquip.id = id;
        CanvasMenu.Ins.equip.equipStatic.curEquip.id2 = id2;

        // imgEquip needs at least three entries for every index n set above to exist.
        for (int i = 0; i < CanvasMenu.Ins.equip.equipStatic.imgEquip.Length; i++)
        {
            CanvasMenu.Ins.equip.equipStatic.imgEquip[i].SetActive(i == n);
        }

        CanvasMenu.Ins.equip.equipStatic.imgEquip[n].transform.SetParent(this.transform);
        CanvasMenu.Ins.equip.equipStatic.imgEquip[n].transform.position = select.position;

        if (CanvasMenu.Ins.equip.equipStatic.curEquip.id == id && CanvasMenu.Ins.equip.equipStatic.curEquip.id2 == id2)
        {
            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = false;
        }
        else
            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = true;
    }

    /// <summary>
    /// Both Lock and UnLock clear isSet, so a slot counts as set again only after Init.
    /// </summary>
    public void Lock()
    {
        isSet = false;
        imgLock.SetActive(true);
    }

    public void UnLock()
    {
        isSet = false;
        imgLock.SetActive(false);
    }

    public void SetEmty()
    {
        isSet = false;
        // Only the frame and content visibility change; id, level and itemInfo keep their old
        // values.
        GetComponent<Image>().sprite = iconItem[0];
        content.SetActive(false);
    }

    /// <summary>
    /// On a locked slot it only shows the empty frame and leaves every field unchanged. Otherwise
    /// it copies the entry's data, takes typeItemDetail from itemInfo, not from a parameter, and
    /// shows content.
    /// </summary>
    public void Init(int id, int id2, TypeItem typeItem, ItemInfo itemInfo, string nameItem, int level, int index, int index2)
    {
        if (!imgLock.activeInHierarchy)
        {
            this.index = index;
            this.index2 = index2;
            isSet = true;
            this.level = level;
            this.itemInfo = itemInfo;
            content.SetActive(true);
            this.id = id;
            this.id2 = id2;
            this.typeItem = typeItem;
            this.typeItemDetail = itemInfo.typeItemDetail;

            // Looked up lazily when no image is assigned in the inspector, under content, as this
            // object's own Image is the frame.
            if (imgItem == null)
            {
                imgItem = content.GetComponentInChildren<Image>();
            }
            imgItem.sprite = itemInfo.icon;

            // The frame follows rarity: Normal uses iconItem[1], Rare uses iconItem[2], and any
            // other value uses iconItem[3].
            if (itemInfo.typeItemDetail == TypeItemDetail.Normal)
            {
                GetComponent<Image>().sprite = iconItem[1];
            }
            else
            if (itemInfo.typeItemDetail == TypeItemDetail.Rare)
            {
                GetComponent<Image>().sprite = iconItem[2];
            }
            else
            {
                GetComponent<Image>().sprite = iconItem[3];
            }

            txtName.text = itemInfo.nameShot;
            this.nameItem = nameItem;

            // For level 3 the label reads "+3".
            txtAdd.text = "+" + level;
        }
        else
            GetComponent<Image>().sprite = iconItem[0];

    }

    /// <summary>
    /// A disabled slot stays unset until Init runs again.
    /// </summary>
    private void OnDisable()
    {
        isSet = false;
    }
}
