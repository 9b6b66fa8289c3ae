/*
 * Confirmation popup for buying more bag slots on the current equipment tab with gems. Yes spends
 * gem through SaveDataGem; on success it raises the tab's stored slot count by slotInRow and
 * reloads the grid, otherwise it opens the coin dialog. Both buttons pop listPopup first.
 */
using UnityEngine;
using UnityEngine.UI;
using extension;

public class BuySlotITem : MonoBehaviour
{
    public Button btnYes;
    public Button btnNo;
    public Text txtBuy;
    public int gem=29;
    public int slotInRow=5;
    private void OnEnable()
    {
        // Pushed on every enable; closing by Yes or No pops it.
        CanvasMenu.Ins.listPopup.Push(gameObject);
    }
    private void Start()
    {
        btnYes.onClick.AddListener(()
            => { extension.Extension.AnimateBtn(btnYes, OnClickYes); });
        btnNo.onClick.AddListener(()
            => { extension.Extension.AnimateBtn(btnNo, OnClickNo); });
        // Built once in Start, so later changes to gem or slotInRow don't show.
        txtBuy.text = "Do you want to unlock " + slotInRow + " slots with " + gem;
    }

    void OnClickNo()
    {
        CanvasMenu.Ins.listPopup.Pop();
		gameObject.SetActive (false);
    }
    void OnClickYes()
    {
        bool isBuySuccess= CanvasMenu.Ins.SaveDataGem(-gem, true);
        if (!isBuySuccess)
        {
            CanvasMenu.Ins.listPopup.Pop();
            CanvasMenu.Ins.shopUI.dialogBuyCoin.SetText(1);
            gameObject.SetActive(false);
        }
        else
        {
            // The key is per tab, for example DataSlot0, and defaults to 15, so a first purchase
            // with the default values stores 20.
            int number = PlayerPrefs.GetInt("DataSlot" + CanvasMenu.Ins.equip.equipStatic.currTab, 15);

            PlayerPrefs.SetInt("DataSlot" + CanvasMenu.Ins.equip.equipStatic.currTab, number + slotInRow);
            CanvasMenu.Ins.equip.equipStatic.gridSlotUI.LoadDataSlot();
            CanvasMenu.Ins.listPopup.Pop();
            gameObject.SetActive(false);
        }

    }
}
