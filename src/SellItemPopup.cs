/*
 * Confirmation popup for selling the ticked bag items. Each enable pushes it on the menu's popup
 * stack and shows the coin total, Sell runs the equip screen's sale, and disabling pops the stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class SellItemPopup : MonoBehaviour
{
    public Button btnSell;
    public Button btnCancel;
    public Text txtCoin;
    void Start()
    {
        btnSell.onClick.AddListener(OnClickSell);
        btnCancel.onClick.AddListener(OnClickClose);
    }
    private void OnEnable()
    {
        CanvasMenu.Ins.listPopup.Push(gameObject);
        txtCoin.text = "+"+ CanvasMenu.Ins.equip.equipStatic.gridSlotUI.CountCoinSell();
    }
    private void OnDisable()
    {
        CanvasMenu.Ins.listPopup.Pop();
    }
    void OnClickClose()
    {
        gameObject.SetActive(false);
    }
    void OnClickSell()
    {
        CanvasMenu.Ins.equip.equipStatic.Sell();
        gameObject.SetActive(false);
    }
}
