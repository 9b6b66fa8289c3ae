/*
 * Shows one item's details and lets the player sell it. SetData fills the labels and works out the
 * sale price once. Sell pays that price, closes the panel and asks the win popup to remove the
 * item by its id. SetData must run before Sell, since Sell uses the stored coin and id.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class DetailItemWin : MonoBehaviour
{
    public Image imgSlot;
    public Image imgIcon;
    public Text txtName;
    public Text txtDamage;
    public Text txtHp;
    public Text txtHit;
    public Text txtRate;
    public Text txtCoin;
    public Button btnSell;
    public Button btnClose;
    long coin;
    int id;
    public Sprite[] iconSlot;
    void Start()
    {
        btnSell.onClick.AddListener(Sell);
        btnClose.onClick.AddListener(() => gameObject.SetActive(false));
    }
    public void SetData(ItemInfo itemInfo,int id)
    {
        this.id = id;
        // The rarity enum is read as one-based here: a typeItemDetail value of 1 picks
        // iconSlot[0], so iconSlot needs one sprite per rarity in enum order.
        imgSlot.sprite = iconSlot[(int)itemInfo.typeItemDetail - 1];
        imgIcon.sprite = itemInfo.icon;
        txtName.text = "Name:  <color=#00FF34FF>" + itemInfo.nameItem + "</color>";
        txtDamage.text = "Damage:  <color=#00FF34FF>" +itemInfo.minDamage.ToString("f0") + "</color>";
        txtHp.text = "Hp:  <color=#00FF34FF>" + itemInfo.minHp.ToString("f0") + "</color>";
        txtHit.text = "Crit Damage:  <color=#00FF34FF>" + itemInfo.minCritHit.ToString("f0") + "</color>";
        txtRate.text = "Crit Rate:  <color=#00FF34FF>" + itemInfo.minCritRate.ToString("f1") + "%</color>";
        // The price is fetched once for a quantity of 1 and cached, so Sell pays the same amount
        // that txtCoin shows.
        coin = DataControl.Ins.GetSellItem(itemInfo.id, itemInfo.typeItemDetail,1);
        txtCoin.text = "+" + coin;
    }
    public void Sell()
    {
        DataControl.Ins.SaveDataCoin(coin);
        gameObject.SetActive(false);
        CanvasGamePlay.Ins.popupControl.win.SellItem(id);
    }
}
