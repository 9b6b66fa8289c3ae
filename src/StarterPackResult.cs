/*
 * Popup that pushes itself onto the menu's popup stack when shown and grows in from zero scale.
 * When its close button is pressed it pops itself off and hides.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarterPackResult : MonoBehaviour
{
    public Button btnClose;
    public Transform content;
    private void OnEnable()
    {
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
        content.localScale = new Vector3(0, 0, 0);
        // SetUpdate(true) lets the tween run even while Time.timeScale is zero.
        content.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
    }

    void Start()
    {
        btnClose.onClick.AddListener(OnClickClose);
    }
    public void OnClickClose()
    {
        CanvasMenu.Ins.listPopup.Pop();
        this.gameObject.SetActive(false);
    }
    

}
