/*
 * Drives the equipment bag panel: category tabs, the three equipped slots, equipping the selected
 * bag item and a two-mode sell flow. Slot 0 holds weapons and other items, slot 1 a skin and slot
 * 2 a crystal. Equipping writes this index into the hero's save file, and LoadData reads it back
 * to fill the slots and mark equipped cells. Switching tabs reinitialises the bag grid, runs
 * LoadData and then selects the grid's first cell. The sell buttons form two pairs, and the
 * handlers show one pair and hide the other.
 */
using UnityEngine;
using UnityEngine.UI;
using extension;
public class EquipInfo
{
    public int id;
	public int id2;
}
[System.Serializable]
public class EquipStaticTab
{
    public Sprite[] iconTab;
    public Button btnTab;
    /// <summary>
    /// iconTab[0] is the selected sprite and iconTab[1] the unselected one.
    /// </summary>
    public void Select(bool isSelect)
    {
        btnTab.GetComponent<Image>().sprite = isSelect ? iconTab[0] : iconTab[1];
    }
}
public class EquipStatic : MonoBehaviour
{
  
    public GridSlotUI gridSlotUI;
    public SlotInfo[] slotInfo;
    public BagItem[] itemEquip = new BagItem[3];
    public GameObject[] imgEquip;
    public GameObject imgSelect;
    public Button btnEquip;
    public Button btnUpgrade;
    public Button btnSell;
    [HideInInspector]
    public BagItem itemSelect;
    public EquipInfo curEquip = new EquipInfo();
    private HeroInfo heroInfo;
    private DataItem2 dataItem;
    private GameObject[] curEquipTemp;
    public GameObject detailGo;
    public GameObject introUpgrade;
    public GameObject introClose;
    public Sprite[] iconItem;
    public Button btnSectAll;
    public Button btnSellSelect;
    public Button btnUnSelect;

    public TypeItem typeItemCurrent;
    public GameObject buySlotItem;
    public EquipAddEffect addEffect;
    public EquipUpgrade equipUpgrade;
    public Transform sellItem;
    public EquipStaticTab[] equipStaticTabs;
    [HideInInspector]
    public int currTab;
	public long coinSell;
    void Start()
    {
		
		

        for (int i = 0; i < slotInfo.Length; i++)
        {
            // A per-iteration copy is needed because the listener lambdas share the loop variable,
            // which ends at slotInfo.Length.
            int temp = i;
			slotInfo[i].btnSlot.onClick.AddListener(()=> OnClickSlot(temp));
        }
		btnEquip.onClick.AddListener(()=> btnEquip.AnimateBtn(OnClickEquip));
		btnUpgrade.onClick.AddListener(()=> btnUpgrade.AnimateBtn(OnClickUpgrade));
		btnSell.onClick.AddListener(()=> btnSell.AnimateBtn(OnClickSell));
		btnSectAll.onClick.AddListener(()=> btnSectAll.AnimateBtn(OnClickSelectAll));
        btnUnSelect.onClick.AddListener(() => btnUnSelect.AnimateBtn(OnClickUnSelect));
        btnSellSelect.onClick.AddListener(() => btnSellSelect.AnimateBtn(OnClickSellSelect));
        for (int i = 0; i < equipStaticTabs.Length; i++)
        {
            int temp = i;
            equipStaticTabs[i].btnTab.onClick.AddListener(() => OnClickTab(temp));
        }
        OnClickTab(0);
    }

    private void OnClickTab(int temp)
    {
        // Switching tabs leaves selection mode: select-all and sell-selected are shown, while
        // unselect and sell are hidden.
        btnSell.gameObject.SetActive(false);
        btnUnSelect.gameObject.SetActive(false);
        btnSectAll.gameObject.SetActive(true);
        btnSellSelect.gameObject.SetActive(true);
        for (int i = 0; i < equipStaticTabs.Length; i++)
        {
            equipStaticTabs[i].Select(i == temp);
        }
        currTab = temp;

        gridSlotUI.Init(true);
        LoadData();
		// Clicking the first cell of the first grid selects it, so the grid must hold at least one
		// cell here.
		gridSlotUI.gridSlotItem[0].gridItem[0].OnClickBtn();
        if (PlayerPrefs.GetInt("IntroStart", 0) == 2)
        {
            introUpgrade.SetActive(true);
        }
        else
        {
            introUpgrade.SetActive(false);
        }
    }

	/// <summary>
	/// Sells the selected cells only when the grid allows it, then returns the buttons to browsing
	/// mode; when CanSell is false, nothing changes.
	/// </summary>
	public void Sell()
	{
		if (!gridSlotUI.CanSell())
			return;
		gridSlotUI.SellSelect ();
		btnSectAll.gameObject.SetActive (true);
        btnUnSelect.gameObject.SetActive(false);
        btnSell.gameObject.SetActive (false);
        btnSellSelect.gameObject.SetActive(true);
	}
	private void OnClickSellSelect()
	{
		// Entering selection mode needs CanSelect; on success the browsing pair is swapped for the
		// unselect and sell pair.
		if (!gridSlotUI.CanSelect ()) {
			return;
		}
		gridSlotUI.CustomSelect ();
		btnSectAll.gameObject.SetActive (false);
        btnUnSelect.gameObject.SetActive(true);
        btnSell.gameObject.SetActive (true);
        btnSellSelect.gameObject.SetActive(false);

    }
    private void OnClickUnSelect()
    {
        gridSlotUI.UnSelectAll();
        btnSectAll.gameObject.SetActive(true);
        btnUnSelect.gameObject.SetActive(false);
        btnSell.gameObject.SetActive(false);
        btnSellSelect.gameObject.SetActive(true);
    }
    private void OnClickSelectAll()
	{
		if (!gridSlotUI.CanSelect()) {
			return;
		}
		gridSlotUI.SelectAll ();
		btnSectAll.gameObject.SetActive (false);
        btnUnSelect.gameObject.SetActive(true);
        btnSell.gameObject.SetActive (true);
        btnSellSelect.gameObject.SetActive(false);
    }

    private void OnClickDetail()
    {
        detailGo.SetActive(true);
    }

    private void OnClickShop()
    {
        CanvasMenu.Ins.shopUI.gameObject.SetActive(true);
    }
	private void OnClickSell() {
		sellItem.gameObject.SetActive (true);
	}
    private void OnClickUpgrade()
    {
        equipUpgrade.gameObject.SetActive(true);
        introUpgrade.SetActive(false);
    }
    private void OnClickAddEffect()
    {
        addEffect.gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        btnSell.gameObject.SetActive(false);
        btnUnSelect.gameObject.SetActive(false);
        btnSectAll.gameObject.SetActive(true);
        btnSellSelect.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        // Leaving the panel hides both intro hints, so they do not show again until something
        // re-enables them.
        introUpgrade.SetActive(false);
        introClose.SetActive(false);
        dorteDex.EventDispatcher.Instance.PostEvent(EventID.notification, 11);
    }
    public void OnClickEquip()
    {
        // The slot index follows the item type: Skin goes to 1, Crytal to 2 and every other type
        // to 0, which is the same index LoadData uses for slotInfo.
        int index;
        switch (itemSelect.typeItem)
        {
            case TypeItem.Skin:
                index = 1;
                itemSelect.Equip();
                slotInfo[1].Init(itemSelect.imgItem.sprite, itemSelect.id, itemSelect.id2, iconItem);
                break;
            case TypeItem.Crytal:
                index = 2;
                itemSelect.Equip();
                slotInfo[2].Init(itemSelect.imgItem.sprite, itemSelect.id, itemSelect.id2, iconItem);
                break;
            default:
                index = 0;
                itemSelect.Equip();
                slotInfo[0].Init(itemSelect.imgItem.sprite, itemSelect.id, itemSelect.id2, iconItem);
                break;
        }
        // Equipping any item other than a skin or crystal changes the preview skin to the item's
        // skin index.
        if (itemSelect.typeItem != TypeItem.Crytal && itemSelect.typeItem != TypeItem.Skin)
        {
            CanvasMenu.Ins.equip.ChangeSkin((int)itemSelect.itemInfo.skin);
        }

        // The hero file is reloaded before SetSlot so the save writes this change on top of what
        // is on disk. The hero stats and mission target readouts are then rebuilt from it.
        Utils.LoadGameData<HeroInfo2>(heroInfo.fileDataHero, ref heroInfo.heroInfo2, "pass");
        heroInfo.heroInfo2.SetSlot(index, itemSelect.typeItem, true, itemSelect.id);

        Utils.SaveData<HeroInfo2>(heroInfo.fileDataHero, heroInfo.heroInfo2, true, "pass");
        CanvasMenu.Ins.equip.LoadDataHero(false);
        CanvasMenu.Ins.selectLevel.MissionTargetUI.LoadDataEquipted();
    }

    private void OnClickSlot(int i)
    {
        // A slot whose id pair has no cell in the current bag grid does nothing when clicked.
        BagItem item = CanvasMenu.Ins.equip.equipStatic.gridSlotUI.FindItem(slotInfo[i].id, slotInfo[i].id2);
        if (item != null)
        {
            item.OnClickBtn();
            OnClickDetail();
        }

    }

    public void CleanItem()
    {

    }
    public void LoadData()
    {
        for (int i = 0; i < CanvasMenu.Ins.equip.equipStatic.imgEquip.Length; i++)
        {
            CanvasMenu.Ins.equip.equipStatic.imgEquip[i].SetActive(false);
        }
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItem, "pass");
        heroInfo = DataControl.Ins.dataHero.FindHero(MapControl.Ins.heroType);
        Utils.LoadGameData<HeroInfo2>(heroInfo.fileDataHero, ref heroInfo.heroInfo2, "pass");
		// Each slot i is filled from the saved slot i: the saved id is looked up in the item save,
		// then its static data by id2, type and grade, and then its bag cell.
		for (int i = 0, length = heroInfo.heroInfo2.slotItems.Length; i < length; i++)
		{
			if (heroInfo.heroInfo2.slotItems [i].isSet) {
				// Any exception while filling a slot is caught, and that slot keeps whatever it
				// showed before.
				try {
				DataItemInfo2 temp = dataItem.FindItem (heroInfo.heroInfo2.slotItems [i].id);
                    if (temp != null)
                    {
                        ItemInfo item = DataControl.Ins.dataItem.FindItem(temp.id2, temp.typeItem, temp.typeItemDetail);
                        if (item != null)
                        {
                            BagItem itemtag = CanvasMenu.Ins.equip.equipStatic.gridSlotUI.FindItem(temp.id, temp.id2);
                            if (itemtag != null)
                            {
                                // A found cell is marked equipped only if its type belongs to the
                                // open tab: weapons and Normal for tab 0, Skin for tab 1, Crytal
                                // for tab 2.
                                if(CanvasMenu.Ins.equip.equipStatic.currTab == 0)
                                {
                                    if (itemtag.typeItem == TypeItem.WeaponBow || itemtag.typeItem == TypeItem.WeaponDagger || itemtag.typeItem == TypeItem.WeaponHammer || itemtag.typeItem == TypeItem.WeaponSpear || itemtag.typeItem == TypeItem.WeaponSword || itemtag.typeItem == TypeItem.Normal)
                                    {
                                        itemtag.Equip();
                                    }
                                }else if(CanvasMenu.Ins.equip.equipStatic.currTab == 1 )
                                {
                                    if (itemtag.typeItem == TypeItem.Skin)
                                    {
                                        itemtag.Equip();
                                    }
                                }else if(CanvasMenu.Ins.equip.equipStatic.currTab == 2)
                                {
                                    if (itemtag.typeItem == TypeItem.Crytal)
                                    {
                                        itemtag.Equip();
                                    }
                                }
                                    
                               
                            }
                            // The slot is filled whether or not the cell belongs to the open tab.
                            slotInfo[i].Init(item.icon, temp.id, temp.id2, iconItem);
                            // Here the preview skin changes only for a Legendary item in slot 0
                            // that is neither a crystal nor a skin.
                            if (i == 0 && item.typeItem != TypeItem.Crytal && item.typeItem != TypeItem.Skin && item.typeItemDetail == TypeItemDetail.Legendary)
                            {
                                CanvasMenu.Ins.equip.ChangeSkin((int)item.skin);
                            }
                        }
                    }else
                    {
                        // An id with no entry in the item save, like a slot that is not set, gets
                        // the locked frame iconItem[0].
                        slotInfo[i].Lock(iconItem[0]);
                    }
				} catch {
				}
			}
            else
            {
                slotInfo[i].Lock(iconItem[0]);
            }

        }

    }



}
[System.Serializable]
public class SlotInfo {
	public Image imgIcon;
	public Button btnSlot;
	public Text txtLevel;
	public GameObject go;
	public int id;
	public int id2;
	/// <summary>
	/// Shows the slot and stores the id pair for OnClickSlot. It takes the +level label and grade
	/// frame from the matching bag cell: Normal uses iconParent[1], Rare [2] and Legendary [3],
	/// with [0] left for the locked look.
	/// </summary>
	public void Init(Sprite icon,int id,int id2,Sprite[] iconParent) {
        if (go != null)
        {
            go.SetActive(true);
        }
		imgIcon.sprite = icon;
		this.id2 = id2;
		this.id = id;
		BagItem temp = CanvasMenu.Ins.equip.equipStatic.gridSlotUI.FindItem (id,id2);
		txtLevel.text = "+" + temp.level;
		if (temp.typeItemDetail == TypeItemDetail.Normal) {
            go.GetComponent<Image>().sprite = iconParent[1];
        } else if (temp.typeItemDetail == TypeItemDetail.Rare) {
            go.GetComponent<Image>().sprite = iconParent[2];
        } else if (temp.typeItemDetail == TypeItemDetail.Legendary) {
            go.GetComponent<Image>().sprite = iconParent[3];
        }
    }
	/// <summary>
	/// Uses the same level label and grade-to-frame mapping as Init, but from values passed in
	/// instead of a bag lookup.
	/// </summary>
	public void SetIconBG(TypeItemDetail typeItemDetail,Sprite[] iconParent,int level)
	{
		txtLevel.text = "+" + level;
		if (typeItemDetail == TypeItemDetail.Normal) {
			go.GetComponent<Image>().sprite = iconParent[1];
		} else if (typeItemDetail == TypeItemDetail.Rare) {
			go.GetComponent<Image>().sprite = iconParent[2];
		} else if (typeItemDetail == TypeItemDetail.Legendary) {
			go.GetComponent<Image>().sprite = iconParent[3];
		}
	}
	/// <summary>
	/// Hides the slot object and puts the given sprite on its frame; the stored id pair is kept.
	/// </summary>
	public void Lock(Sprite iconParent)
	{
        if (go != null)
        {
            go.SetActive(false);
        }
		go.GetComponent<Image> ().sprite = iconParent;
	}
}
