/*
 * Walks through the menu tutorial panels for home, equipment, shop, gift and achievements, one per
 * click, with a half-second lockout between accepted clicks. After the achievements panel, the
 * next click hides this overlay and starts the upgrade-shop intro on CanvasMenu's level selection,
 * swapping its second shop button for the second equipment button. The close button skips the
 * whole sequence and stores 3 under IntroStart, the same value IntroShop saves at its end.
 * Finishing by clicks does not store that value here.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroUI : MonoBehaviour
{
    public Button btnClose;
    public Button btnClick;
    public GameObject introHome;
    public GameObject introEquip;
    public GameObject introShop;
    public GameObject introGift;
    public GameObject introAchie;
    public GameObject fill;
    private int indexClick;
    private bool canClick;

    private void Start()
    {
        btnClick.onClick.AddListener(OnClickIntro);
        indexClick = 0;
        fill.SetActive(false);
        fill.SetActive(true);
        canClick = true;
        introHome.SetActive(true);
        introEquip.SetActive(false);
        introShop.SetActive(false);
        introGift.SetActive(false);
        introAchie.SetActive(false);
        btnClose.onClick.AddListener(Skip);
    }

    private void Skip()
    {
        gameObject.SetActive(false);
        PlayerPrefs.SetInt("IntroStart", 3);
    }

    private void ResetClick()
    {
        canClick = true;
    }

    private void OnClickIntro()
    {
        if (canClick)
        {
            canClick = false;
            // Clicks within half a second of an accepted one are dropped; ResetClick is invoked by
            // its name string.
            Invoke("ResetClick", 0.5f);
            indexClick++;
            switch (indexClick)
            {
                case 1:
                    introHome.SetActive(false);
                    introEquip.SetActive(true);
                    introShop.SetActive(false);
                    introGift.SetActive(false);
                    introAchie.SetActive(false);
                    break;

                case 2:
                    introHome.SetActive(false);
                    introEquip.SetActive(false);
                    introShop.SetActive(true);
                    introGift.SetActive(false);
                    introAchie.SetActive(false);
                    break;

                case 3:
                    introHome.SetActive(false);
                    introEquip.SetActive(false);
                    introShop.SetActive(false);
                    introGift.SetActive(true);
                    introAchie.SetActive(false);
                    break;

                case 4:
                    introHome.SetActive(false);
                    introEquip.SetActive(false);
                    introShop.SetActive(false);
                    introGift.SetActive(false);
                    introAchie.SetActive(true);
                    break;

                // The fifth click ends this intro and passes control to the upgrade-shop intro,
                // with only the equipment button of the pair left active.
                case 5:
                    gameObject.SetActive(false);
                    CanvasMenu.Ins.selectLevel.introUpgradeShop.SetActive(true);
                    CanvasMenu.Ins.selectLevel.btnShop2.gameObject.SetActive(false);
                    CanvasMenu.Ins.selectLevel.btnEquipment2.gameObject.SetActive(true);
                    break;

                default:
                    break;
            }
        }
    }
}
