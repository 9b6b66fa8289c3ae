/*
 * Fades in the story images one after another: each fade starts 1.1 seconds after the previous one
 * and lasts time seconds. The close button appears after the sixth image starts. Scene 1 loads
 * with the loading screen two seconds after the last image. Pressing close stops the sequence and
 * loads the scene at once.
 */
using DG.Tweening;
using extension;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroStory : MonoBehaviour
{
    public Button btnClose;
    public Image[] listStory;
    public float time;

    private void Start()
    {
        for (int i = 0; i < listStory.Length; i++)
        {
            listStory[i].ChangeColor(new Color(1, 1, 1, 0));
        }
        btnClose.onClick.AddListener(()=> {
            SoundManager.Ins.PlayClipSingle(TypeClip.click);
            StopAllCoroutines();
            PlayFirst();
        });
        btnClose.gameObject.SetActive(false);
        StartCoroutine(PlayStory());
    }

    private System.Collections.IEnumerator PlayStory()
    {
        for (int i = 0; i < listStory.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            listStory[i].DOFade(1, time);
            yield return new WaitForSeconds(1);
            if (i == 5)
            {
                btnClose.gameObject.SetActive(true);
            }
        }
        yield return new WaitForSeconds(2);
        PlayFirst();
    }

    private void PlayFirst()
    {
        CanvasMenu.Ins.loading.SetActive(true);
        SceneManager.LoadSceneAsync(1);
    }
}
