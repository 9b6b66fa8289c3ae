/*
 * Prompts the player to buy more coin, gem or energy. SetText picks the message and shows the
 * dialog, and enabling it pushes it onto the shared popup stack. Either answer pops the stack
 * again, and Yes then opens the shop on a fixed tab.
 */
using UnityEngine;
using UnityEngine.UI;
using extension;
public class DialogBuyCoin : MonoBehaviour
{
    public Button btnYes;
    public Button btnNo;
    public Text txtContent;

    void OnEnable()
    {
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
    }
    void Start()
    {
        btnYes.onClick.AddListener(()=>{btnYes.AnimateBtn(OnClickYes);});
        btnNo.onClick.AddListener(()=>{btnNo.AnimateBtn(OnClickNo);});
    }
    /// <summary>
    /// Id 0 asks about coin and 1 about gem; any other value, such as 2 or -1, asks about energy.
    /// </summary>
    public void SetText(int id){
        if(id == 0){
            txtContent.text = "Do you want to buy more coin?";
        }else if(id ==1){
            txtContent.text = "Do you want to buy more gem?";
        }else{
            txtContent.text = "Do you want to buy more energy?";
        }
        this.gameObject.SetActive(true);
    }
    void OnClickNo()
    {
        CanvasMenu.Ins.listPopup.Pop();
        this.gameObject.SetActive(false);
    }
    void OnClickYes()
    {
        // The popup stack is popped on Yes, as on No, before the shop opens on tab 5.
        CanvasMenu.Ins.listPopup.Pop();
        this.gameObject.SetActive(false);
        CanvasMenu.Ins.shopUI.gameObject.SetActive(true);
        CanvasMenu.Ins.shopUI.OnClickTab(5,true);
    }
}
