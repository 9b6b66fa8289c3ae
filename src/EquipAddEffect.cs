/*
 * Popup showing the selected item's icon and effect text. It pushes itself onto listPopup and
 * refreshes on each enable, and Cancel plays a click, hides it and pops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipAddEffect : MonoBehaviour
{
    public Button btnCancel;
    public Image imgIcon;
    public Text txtEffect;
    private void Start()
    {
        btnCancel.onClick.AddListener(
            () =>
            {
                SoundManager.Ins.PlayClipSingle(TypeClip.click, 1);
                this.gameObject.SetActive(false);
                CanvasMenu.Ins.listPopup.Pop();
            });
    }
    private void OnEnable()
    {
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
        Init();
    }
    public void Init()
    {
        imgIcon.sprite = CanvasMenu.Ins.equip.equipStatic.itemSelect.imgItem.sprite;

        // Only legendary items that are neither crystals nor skins look up an effect by idEffect,
        // and FindEffect also yields "None" for an unknown id.
        if (CanvasMenu.Ins.equip.equipStatic.itemSelect.typeItem != TypeItem.Crytal && CanvasMenu.Ins.equip.equipStatic.itemSelect.typeItem != TypeItem.Skin
    && CanvasMenu.Ins.equip.equipStatic.itemSelect.typeItemDetail == TypeItemDetail.Legendary)
        {
            txtEffect.text = "Effect:  <color=#00FF34FF>" + DataControl.Ins.dataItem.FindEffect(CanvasMenu.Ins.equip.equipStatic.itemSelect.itemInfo.idEffect) + "</color>";
        }
        else
            txtEffect.text = "Effect:  <color=#00FF34FF>" + "None" + "</color>";
    }
}
