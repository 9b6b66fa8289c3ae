/*
 * Follows the same open and close flow as the result popup: enabling pushes onto the shared popup
 * stack and scales the content up, and closing pops and deactivates.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using extension;
public class StarterPackUI : MonoBehaviour
{
    public Button btnClose;
    public Transform content;

    void Start()
    {
        // The click goes through the AnimateBtn extension, which is given OnClickClose as its
        // callback, instead of closing directly.
        btnClose.onClick.AddListener(()=> { btnClose.AnimateBtn(OnClickClose); });
    }
    private void OnEnable()
    {
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
        content.localScale = new Vector3(0, 0, 0);
        content.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
    }
    public void OnClickClose()
    {
        CanvasMenu.Ins.listPopup.Pop();
        this.gameObject.SetActive(false);
    }
}
