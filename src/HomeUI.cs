/*
 * Runs the home menu intro. Start disables Play and hides the logo, then plays the Spine start
 * animation. A parallel coroutine enables the logo shine, starts menu music and re-enables Play
 * after one second. At 1.6 seconds the side buttons fade in, the bottom bar moves and the Rate and
 * More listeners attach. When the start animation completes, the logo appears and the loop
 * animation repeats.
 */
using DG.Tweening;
using extension;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeUI : MonoBehaviour
{
    public Button btnPlay;
    public SkeletonGraphic ani;
    [Spine.Unity.SpineAnimation]
    public string aniStart;
    [Spine.Unity.SpineAnimation]
    public string aniLoop;
    [Spine.Unity.SpineEvent]
    public string eventHide;
    public GameObject logo;
    public _2dxFX_Shiny_Reflect effectLogo;

    public GameObject[] buttonLeft;
    public Transform btnBot;
    public Button btnRate;
    public Button btnMore;
    public GameObject story;
    IEnumerator Start()
    {
        // WaitForSeconds uses scaled time, so a zero scale left by an earlier scene would stall
        // both coroutines.
        if (Time.timeScale != 1f)
            Time.timeScale = 1;
        btnPlay.interactable = false;
        effectLogo.enabled = false;
        logo.SetActive(false);

        btnPlay.onClick.AddListener(delegate
        {
            btnPlay.AnimateBtn(() => OnClickPlay());
        });

        ani.AnimationState.Complete += AnimationState_Complete;
        ani.AnimationState.SetAnimation(0, aniStart, false);
        StartCoroutine(PlaySound());
        // This runs alongside PlaySound, so Play becomes clickable at one second, before the side
        // buttons appear at 1.6.
        yield return new WaitForSeconds(1.6f);
        for (int i = 0; i < buttonLeft.Length; i++)
        {
            buttonLeft[i].SetActive(true);
            // Each image starts at Config.colorFade, then its alpha fades to 1 over 0.5 seconds.
            buttonLeft[i].GetComponent<Image>().ChangeColor(Config.colorFade);
            buttonLeft[i].GetComponent<Image>().DOFade(1f, 0.5f);
        }
        btnBot.DOLocalMoveY(-220, 0.4f);
        btnMore.onClick.AddListener(delegate
        {
            btnMore.AnimateBtn(() => OnClickMore());

        });
        btnRate.onClick.AddListener(delegate
        {
            btnRate.AnimateBtn(() => OnClickRate());
        });
    }
    IEnumerator PlaySound()
    {        
        yield return new WaitForSeconds(1);
        effectLogo.enabled = true;
        SoundManager.Ins.PlayMusic(TypeClip.musicMenu);
        btnPlay.interactable = true;
    }

    void OnClickRate()
    {
        CanvasMenu.Ins.RateGame();
    }
    void OnClickMore()
    {
        CanvasMenu.Ins.MoreGame();
    }

    private void AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        // Completions of the looping animation also raise this event, and the name check ignores
        // them.
        if (trackEntry.Animation.name == aniStart)
        {
            logo.SetActive(true);
            ani.AnimationState.SetAnimation(0, aniLoop, true);
        }
    }
    void OnClickPlay()
    {
        // A missing key reads as 0 and shows the story; any nonzero value opens level select.
        if (PlayerPrefs.GetInt("IntroStart", 0) != 0)
        {
            CanvasMenu.Ins.selectLevel.gameObject.SetActive(true);
            story.SetActive(false);
        }
        else
        {
            story.SetActive(true);
        }
    }
}
