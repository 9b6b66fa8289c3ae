using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single-item sell popup for the selected item.
/// </summary>
public class SellItemUI : MonoBehaviour
{
    public Button btnSell;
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
    private void Start()
    {
        btnCancel.onClick.AddListener(() =>
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.click);
            gameObject.SetActive(false);
            // Pops here and after a sale, not in OnDisable, so closing any other way leaves this
            // entry on the popup stack.
            CanvasMenu.Ins.listPopup.Pop();
        });
        btnSell.onClick.AddListener(OnClickBtnSell);
    }

    /// <summary>
    /// RemoveItem grants coins and removes the item in memory; the bag is then saved and redrawn.
    /// The equipped item stays, as the multi-sale leaves it out: the hero's save lists it.
    /// </summary>
    void OnClickBtnSell()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click);
        if (!CanvasMenu.Ins.equip.equipStatic.itemSelect.IsEquip())
        {
            CanvasMenu.Ins.equip.equipStatic.gridSlotUI.RemoveItem(CanvasMenu.Ins.equip.equipStatic.itemSelect.id, CanvasMenu.Ins.equip.equipStatic.itemSelect.typeItemDetail, CanvasMenu.Ins.equip.equipStatic.itemSelect.id2, CanvasMenu.Ins.equip.equipStatic.itemSelect.index, CanvasMenu.Ins.equip.equipStatic.itemSelect.index2);
        }
        CanvasMenu.Ins.equip.equipStatic.gridSlotUI.SaveDataItem();
        CanvasMenu.Ins.equip.equipStatic.gridSlotUI.View();
        CanvasMenu.Ins.equip.equipStatic.LoadData();
        gameObject.SetActive(false);
        CanvasMenu.Ins.listPopup.Pop();

    }
    private void OnDisable()
    {
        API.Instance.HideBanner();
    }
    /// <summary>
    /// The shown level comes from the selected BagItem, not from the file.
    /// </summary>
    private void OnEnable()
    {
        API.Instance.ShowBanner();
        CanvasMenu.Ins.listPopup.Push(gameObject);
        // Expects itemSelect to be set before the popup opens.
        Init(CanvasMenu.Ins.equip.equipStatic.itemSelect.level);
    }
    public void Init(int level)
    {
        BagItem item = CanvasMenu.Ins.equip.equipStatic.itemSelect;
            txtName.text = "Name  <color=#00FF34FF>" + item.nameItem + "</color>";
            txtLevel.text = "+" + level;
            imgIcon.sprite = item.imgItem.sprite;
            txtDmg.text = "Damage:  <color=#00FF34FF>" + item.GetDamageUpgrade(false) + "</color>";
            txtHp.text = "Hp:  <color=#00FF34FF>" + item.GetHpUpgrade(false) + "</color>";
            txtCritHit.text = "Crit Damage:  <color=#00FF34FF>" + item.GetHitUpgrade(false) + "</color>";
            txtCritRate.text = "Crit Rate:  <color=#00FF34FF>" + item.GetRateUpgrade(false) + "</color>";
        txtGrade.text = "Class:  <color=#00FF34FF>" + item.typeItemDetail+ "</color>";
        //cost
        txtCost.text = " <color=#F6BB14FF>" + DataControl.Ins.GetSellItem(item.id2 , item.typeItemDetail, level) +"</color>";


    }
}
