/*
 * Runs the upgrade popup for the item selected in the equipment bag. Enabling it reads
 * EquipStatic's itemSelect, so that must be set first. Init then fills the name, level, grade,
 * cost and before/after stat lines, and locks the upgrade button at the top level. An upgrade
 * charges coins unless the IntroStart preference is 2, asks the bag to update the item, re-runs
 * Init with the item's level and reloads the slots and hero stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class EquipUpgrade : MonoBehaviour
{
    public Button btnUprade;
    public Button btnCancel;
    public Text txtName;
    public Text txtLevel;
    public Image imgIcon;
    public Text txtDmg;
    public Text txtHp;
    public Text txtCritHit;
    public Text txtCritRate;
    public Text txtCost;
    public Text txtGrade;
    private BagItem bagItem;
    private int level;
    public GameObject introUpgrade;
    // Start is called before the first frame update
    void Start()
    {
        btnCancel.onClick.AddListener(() => {
            SoundManager.Ins.PlayClipSingle(TypeClip.click, 1);
            gameObject.SetActive(false);
            CanvasMenu.Ins.listPopup.Pop();
        });
        btnUprade.onClick.AddListener(OnClickBtnUpgrade);
    }

    void OnClickBtnUpgrade()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click, 1);
        // When IntroStart is 2 the upgrade is free; otherwise a failed coin payment opens the
        // buy-coin dialog and nothing is upgraded.
        if (PlayerPrefs.GetInt("IntroStart", 0) == 2)
        {

        }
        else
        {
            bool temp = CanvasMenu.Ins.SaveDataCoin(-bagItem.GetCostUpgrade());
            if (temp == false)
            {
                CanvasMenu.Ins.shopUI.dialogBuyCoin.SetText(0);
                return;
            }
        }



        // Init runs after UpdateDataItem, so the labels and the max-level check use the level as
        // read after the update.
        CanvasMenu.Ins.equip.equipStatic.gridSlotUI.UpdateDataItem(bagItem.id, bagItem.id2);
        Init(bagItem.level, bagItem.typeItem);
        SoundManager.Ins.PlayClipSingle(TypeClip.upgradeSuccess, 1);

        // In this mode the popup closes itself, popping the stack entry that OnEnable pushed, and
        // shows the close hint.
        if (PlayerPrefs.GetInt("IntroStart", 0) == 2)
        {
            gameObject.SetActive(false);
            CanvasMenu.Ins.listPopup.Pop();
            CanvasMenu.Ins.equip.equipStatic.introClose.SetActive(true);
        }
        CanvasMenu.Ins.equip.equipStatic.LoadData();
        CanvasMenu.Ins.equip.LoadDataHero();
    }

    private void OnDisable()
    {
        API.Instance.HideBanner();
    }

    private void OnEnable()
    {
        // The banner shown here is hidden again in OnDisable.
        API.Instance.ShowBanner();
        if (PlayerPrefs.GetInt("IntroStart", 0) == 2)
        {
            introUpgrade.SetActive(true);
        }
        else
        {
            introUpgrade.SetActive(false);
        }
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
        Init(CanvasMenu.Ins.equip.equipStatic.itemSelect.level, CanvasMenu.Ins.equip.equipStatic.itemSelect.typeItem);
    }
    public void Init(int level, TypeItem typeItem)
    {

        this.level = level;
        // Crystals use the other upgrade table and every other type uses the weapon table; the
        // length of its ratioDamage array is the level cap. With 10 entries, levels 0 to 9 can be
        // upgraded, while level 10 hides the cost and disables the button.
        if (level >= (typeItem == TypeItem.Crytal ? DataControl.Ins.dataItemUpgrade.otherUpgrade : DataControl.Ins.dataItemUpgrade.weaponUpgrade).ratioDamage.Length)
        {
            txtCost.gameObject.SetActive(false);
        }
        else
        {
            txtCost.gameObject.SetActive(true);
        }
        bagItem = CanvasMenu.Ins.equip.equipStatic.itemSelect;
        txtName.text = bagItem.nameItem;
        txtLevel.text = "+" + level.ToString();
		imgIcon.sprite = bagItem.imgItem.sprite;
		// StartCoroutine runs the coroutine up to its first yield at once, so the stat lines are
		// filled before Init goes on.
		StartCoroutine (IShowText ());
		// Normal is shown in yellow, Rare in green and any other grade in purple.
		if (bagItem.typeItemDetail == TypeItemDetail.Normal)
		{
			txtGrade.text = "Class:  <color=yellow>" + bagItem.typeItemDetail.ToString()+"</color>";
		}else if (bagItem.typeItemDetail == TypeItemDetail.Rare)
		{
			txtGrade.text = "Class:  <color=green>" + bagItem.typeItemDetail.ToString() + "</color>";
		}else{
			txtGrade.text = "Class:  <color=purple>" + bagItem.typeItemDetail.ToString() + "</color>";
		}

        if (PlayerPrefs.GetInt("IntroStart", 0) == 2)
        {
            txtCost.text = " <color=#F6BB14FF>Free</color>";
        }
        else
        {
            txtCost.text = " <color=#F6BB14FF>" + bagItem.GetCostUpgrade().ToString() + "</color>";
        }


        if (level < (typeItem == TypeItem.Crytal ? DataControl.Ins.dataItemUpgrade.otherUpgrade : DataControl.Ins.dataItemUpgrade.weaponUpgrade).ratioDamage.Length)
        {
            btnUprade.interactable = true;
            // The button's child objects are shown or hidden together with its interactable state.
            for (int i = 0; i < btnUprade.transform.childCount; i++)
            {
                btnUprade.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < btnUprade.transform.childCount; i++)
            {
                btnUprade.transform.GetChild(i).gameObject.SetActive(false);
            }
            btnUprade.interactable = false;
        }

    }

	IEnumerator IShowText()
	{

        txtDmg.text = "Damage:  <color=#00FF34FF>" + bagItem.GetDamageUpgrade(false).ToString() + "</color> =>  <color=#DE0307FF>" + bagItem.GetDamageUpgrade(true).ToString() + "</color>";
        txtHp.text = "Hp:  <color=#00FF34FF>" + bagItem.GetHpUpgrade(false) + "</color> =>  <color=#DE0307FF>" + bagItem.GetHpUpgrade(true) + "</color>";
        txtCritHit.text = "Crit Damage:  <color=#00FF34FF>" + bagItem.GetHitUpgrade(false) + "</color> =>  <color=#DE0307FF>" + bagItem.GetHitUpgrade(true) + "</color>";
        txtCritRate.text = "Crit Rate:  <color=#00FF34FF>" + bagItem.GetRateUpgrade(false) + "%</color> =>  <color=#DE0307FF>" + bagItem.GetRateUpgrade(true) + "%</color>";
        yield return null;
	}
}
