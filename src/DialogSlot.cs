/*
 * Asks for confirmation and keeps its entry on the popup stack while it is enabled. Yes closes it
 * and the shop and opens the equipment screen. No, when isPlay is set, carries on and loads the
 * current map.
 */
using UnityEngine;
using UnityEngine.UI;
using extension;

public class DialogSlot : MonoBehaviour
{
    /// <summary>
    /// MissionTargetUI sets this to true before opening the dialog, and nothing here sets it back
    /// to false.
    /// </summary>
    public bool isPlay;
    public Button btnYes;
    public Button btnNo;

    void OnEnable()
    {
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
    }
    void Start()
    {
        btnNo.onClick.AddListener(()=>{btnNo.AnimateBtn(OnClickNo);});
        btnYes.onClick.AddListener(()=>{btnYes.AnimateBtn(OnClickYes);});
    }
    void OnClickYes()
    {
        CanvasMenu.Ins.listPopup.Pop();
        // Opened from the shop, the shop closes too and its entry goes with it.
        if (CanvasMenu.Ins.shopUI.gameObject.activeSelf)
        {
            CanvasMenu.Ins.listPopup.Pop();
        }
        CanvasMenu.Ins.equip.gameObject.SetActive(true);
        CanvasMenu.Ins.shopUI.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
    void OnClickNo()
    {
        CanvasMenu.Ins.listPopup.Pop();
        // Loads the level in the same steps as the direct play path in
        // MissionTargetUI.OnClickPlay.
        if(isPlay){
            MapControl.Ins.SetMapCurrent(MapControl.Ins.stage, MapControl.Ins.level);
            CanvasMenu.Ins.exit.SetActive(false);
            CanvasMenu.Ins.loading.SetActive(true);
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);
        }
        this.gameObject.SetActive(false);
    }
}
