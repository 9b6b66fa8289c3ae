/*
 * Fills the item detail panel from equipStatic.itemSelect: the name, "+level", the icon, four stat
 * bonuses from BagItem's Get*Upgrade methods and a rarity line, all using Unity rich-text color
 * tags. A level of zero or more shows the content block and computes the stats; a negative level
 * hides it and shows zeros.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetailItemUI : MonoBehaviour
{
    public Text txtName;
    public Text txtLevel;
    public Image imgIcon;
    public Text txtDmg;
    public Text txtHp;
    public Text txtCritHit;
    public Text txtCritRate;
    public Text txtGrade;
    public Transform content;
    BagItem bagItem ;

    public void Init(int level)
    {
        float damageAdd = 0;
        float hpAdd = 0;
        float critHitAdd = 0;
        float critRateAdd = 0;
        // The name, icon and rarity lines below read bagItem even for a negative level, so it has
        // to refer to some item, either the last one cached or itemSelect.
        if (bagItem == null)
        {
            bagItem = CanvasMenu.Ins.equip.equipStatic.itemSelect;
        }
        if (level >= 0)
        {
            content.gameObject.SetActive(true);
            bagItem = CanvasMenu.Ins.equip.equipStatic.itemSelect;

            damageAdd = bagItem.GetDamageUpgrade();
            hpAdd = bagItem.GetHpUpgrade();
            critHitAdd = bagItem.GetHitUpgrade();
            critRateAdd = bagItem.GetRateUpgrade();

        }
        else
        {
            content.gameObject.SetActive(false);

            damageAdd = 0;
            hpAdd = 0;
            critHitAdd = 0;
            critRateAdd = 0;
        }
        txtName.text = " <color=#00FF34FF>" + bagItem.nameItem + "</color>";
        txtLevel.text = "+"+ level.ToString();
        imgIcon.sprite = bagItem.imgItem.sprite;
        txtDmg.text = "Damage:  <color=#00FF34FF>" + damageAdd + "</color>";
        txtHp.text = "Hp:  <color=#00FF34FF>" + hpAdd + "</color>";
        txtCritHit.text = "Crit Damage:  <color=#00FF34FF>" + critHitAdd + "</color>";
        txtCritRate.text = "Crit Rate:  <color=#00FF34FF>" + critRateAdd + "</color>";


        // Normal is shown yellow, Rare green, and any other rarity purple.
        if (bagItem.typeItemDetail == TypeItemDetail.Normal)
            txtGrade.text = "Class:  <color=yellow>" + bagItem.typeItemDetail.ToString() + "</color>";
        else
        if (bagItem.typeItemDetail == TypeItemDetail.Rare)
            txtGrade.text = "Class:  <color=green>" + bagItem.typeItemDetail.ToString() + "</color>";
        else
            txtGrade.text = "Class:  <color=purple>" + bagItem.typeItemDetail.ToString() + "</color>";

    }
}
