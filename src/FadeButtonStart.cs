/*
 * Fades the button in after a delay each time it is enabled. It uses the ETCButton's normal color
 * when one is present and the Image alpha otherwise.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using extension;

public class FadeButtonStart : MonoBehaviour
{
    Image img;
    ETCButton etcBtn;
    public float delay = 2;
    void OnEnable ()
    {
        if (img == null)
        {
            img = GetComponent<Image>();
        }
        if (etcBtn == null)
        {
            etcBtn = GetComponent<ETCButton>();
        }
        if (etcBtn != null)
        {
            // Killing earlier tweens first makes re-enabling restart the fade from transparent
            // instead of stacking; SetTarget below lets this call find the color tween.
            etcBtn.DOKill();
            etcBtn.normalColor = new Color(1, 1, 1, 0);
            DOTween.To(x =>
            {
                etcBtn.normalColor = new Color(1, 1, 1, x);
            },0,1,1).SetTarget(etcBtn).SetDelay(delay);
        }
        else
        {
            img.DOKill();
            img.ChangeColor(new Color(1, 1, 1, 0));
            img.DOFade(1, 3).SetDelay(delay);
        }
    }
}
