/*
 * Runs the settings popup. It toggles sound effects and music through SoundManager's static mute
 * flags and swaps each button's sprite between iconSound[0] for on and iconSound[1] for muted.
 * Enabling it shows a banner, scales the content in and pushes the popup onto CanvasMenu's popup
 * stack. Closing pops that stack before deactivating, and disabling hides the banner.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using extension;

public class SettingUI : MonoBehaviour
{
    public Button btnClose;
    public Button btnSound;
    public Button btnMusic;
    public Sprite[] iconSound;
    public Transform content;
    void Start()
    {
        btnClose.onClick.AddListener(() => btnClose.AnimateBtn(OnClickClose));
        btnMusic.onClick.AddListener(OnClickMusic);
        btnSound.onClick.AddListener(OnClickSound);
        // The sprites are set from the current flags, so the popup reflects mute states chosen
        // earlier.
        if(SoundManager.isMuteMusic == true)
        {
            btnMusic.GetComponent<Image>().sprite = iconSound[1];
        }else
        {
            btnMusic.GetComponent<Image>().sprite = iconSound[0];
        }
        if (SoundManager.isMuteSound == true)
        {
            btnSound.GetComponent<Image>().sprite = iconSound[1];
        }
        else
        {
            btnSound.GetComponent<Image>().sprite = iconSound[0];
        }
    }
    private void OnEnable()
    {
        API.Instance.ShowBanner();
        content.localScale = new Vector3(0, 0, 0);
        // SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
        // is 0.
        content.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
    }

    private void OnDisable()
    {
        API.Instance.HideBanner();
    }
    void OnClickClose()
    {
        // The pop comes before deactivation so the stack no longer holds this popup when it
        // closes.
        CanvasMenu.Ins.listPopup.Pop();
        gameObject.SetActive(false);
    }
    void OnClickSound()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click, 1f);
        SoundManager.isMuteSound = !SoundManager.isMuteSound;
        if (SoundManager.isMuteSound == true)
        {
            btnSound.GetComponent<Image>().sprite = iconSound[1];
        }
        else
        {
            btnSound.GetComponent<Image>().sprite = iconSound[0];
        }
    } 

    void OnClickMusic()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click, 1f);
        // Besides flipping the flag, music also calls MuteMusic; the sound button only flips its
        // flag.
        SoundManager.isMuteMusic = !SoundManager.isMuteMusic;
        if (SoundManager.isMuteMusic == true)
        {
            btnMusic.GetComponent<Image>().sprite = iconSound[1];
            SoundManager.Ins.MuteMusic(true);
        }
        else
        {
            btnMusic.GetComponent<Image>().sprite = iconSound[0];
            SoundManager.Ins.MuteMusic(false);
        }
    }
}
