/*
 * Drives the bag panel. The back button plays a click and hides the panel, and each tab button
 * plays a click. MoveBag slides parentBag to local x 190 or back to 0 over 0.3 s, and
 * SetUpdate(true) keeps the slide running while Time.timeScale is 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Bag : MonoBehaviour
{
    public Button btnBack;
    public Button[] btnTab;
    public GameObject parentBag;

    void Start()
    {
        btnBack.onClick.AddListener(() =>
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.click);
            gameObject.SetActive(false);
        });
        // Wires only the first two tabs, so btnTab needs at least two elements.
        for (int i = 0; i < 2; i++)
        {
            // Each lambda captures its own copy of the index instead of the shared loop variable.
            int temp = i;
            btnTab[i].onClick.AddListener(() =>
            {
                OnClickBtn(temp);
            });
        }
    }

    public void MoveBag(bool right)
    {
        if (right)
        {
            parentBag.transform.DOLocalMoveX(190, 0.3f).SetUpdate(true);
        }
        else
        {
            parentBag.transform.DOLocalMoveX(0, 0.3f).SetUpdate(true);
        }
    }
    void OnClickBtn(int j)
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click);
    }
}
