/*
 * Steps through the introTab panels one accepted click at a time, showing only the current one. A
 * click past the last panel hides this object and stores 3 under IntroStart in PlayerPrefs. Clicks
 * are ignored for one second after each accepted click.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroShop : MonoBehaviour
{
    public Button btnClick;
    public GameObject[] introTab;
    private int indexClick;
    private bool canClick;

    private void Start()
    {
        btnClick.onClick.AddListener(OnClickIntro);
        indexClick = 0;   
        canClick = true;
        for (int i = 0; i < introTab.Length; i++)
        {
            introTab[i].SetActive(false);
        }
        // introTab needs at least one entry, since the first panel is shown unconditionally.
        introTab[0].SetActive(true);
    }

    private void ResetClick()
    {
        canClick = true;
    }

    private void OnClickIntro()
    {
        if (canClick)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.click);
            canClick = false;
            Invoke("ResetClick", 1);
            indexClick++;
            if (indexClick < introTab.Length)
            {
                for (int i = 0; i < introTab.Length; i++)
                {
                    introTab[i].SetActive(i == indexClick);
                }
            }
            else
            {
                gameObject.SetActive(false);
                PlayerPrefs.SetInt("IntroStart", 3);
            }
        }
    }
}
