using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using dorteDex;
using extension;

public class Gift : MonoBehaviour
{
    public int totalDay = 28;
    public Button btnBack;
    public GiftInfo[] giftInfo;
    public float timeReset;
    public Sprite[] iconReward;
    public Button btnClame;
    private int dataDay;
    public GameObject popupClame;
    public Image imgItem;
    public Button btnGet;
    public Text txtValue2;
    void OnEnable()
    {
        API.Instance.ShowBanner();
        LoadData();
    }
    private void OnDisable()
    {
        API.Instance.HideBanner();
    }
    public void LoadData()
    {
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
        if (PlayerPrefs.GetInt("DataDayGiftClame" + 0, 0) == 0)
        {
            PlayerPrefs.SetInt("DataDayGiftClame" + 0, 1);
        }
        if (PlayerPrefs.GetInt("DataDayGiftClameall", -1) == -1)
        {
            PlayerPrefs.SetInt("DataDayGiftClameall", 1);
        }
        SetData();
        btnClame.interactable = PlayerPrefs.GetInt("DataDayGiftClameall", 0) == 1 ? true : false;
    }


#if UNITY_EDITOR
    [ContextMenu("Reset")]
    void Reset()
    {
        PlayerPrefs.SetString("DataDateTimeGift", "empty");
        PlayerPrefs.SetInt("DataDateGift", 1);
        LoadData();
    }
#endif
    void Start()
    {
        btnClame.onClick.AddListener(() =>
        {
            btnClame.AnimateBtn(OnClickBtnRecieve);
        });
        btnBack.onClick.AddListener(() =>
        {
            btnBack.AnimateBtn(() =>
            {
                Close();
            });
        });
        btnGet.onClick.AddListener(() =>
        {
            btnGet.AnimateBtn(() =>
            {
                giftInfo[dataDay - 1].Clame();
                popupClame.SetActive(false);
                Close();
            });
        });
    }

    public void Close()
    {
        CanvasMenu.Ins.listPopup.Pop();
        gameObject.SetActive(false);
    }
    private void SetData()
    {
        DateTime now = System.DateTime.Now;
        string format = "yyyy##MM##dd HH*mm*ss";
        if (PlayerPrefs.GetString("DataDateTimeGift", "empty") == "empty")
        {
            PlayerPrefs.SetString("DataDateTimeGift", now.ToString("yyyy'##'MM'##'dd' 'HH'*'mm'*'ss"));
        }
        DateTime worldTime = System.DateTime.ParseExact(PlayerPrefs.GetString("DataDateTimeGift", now.ToString("yyyy'##'MM'##'dd' 'HH'*'mm'*'ss")), format, null);
        TimeSpan diff = now - worldTime;
        dataDay = PlayerPrefs.GetInt("DataDateGift", 1);
        int statusClameAll = PlayerPrefs.GetInt("DataDayGiftClameall", 0);
        if (statusClameAll == 0 && diff.TotalHours >= timeReset && dataDay < totalDay)
        {
            EventDispatcher.Instance.PostEvent(EventID.notification, 20);
            gameObject.SetActive(true);
            PlayerPrefs.SetInt("DataDayGiftClameall", 1);
            PlayerPrefs.SetInt("DataDateGift", dataDay + 1);
            PlayerPrefs.SetString("DataDateTimeGift", now.ToString("yyyy'##'MM'##'dd' 'HH'*'mm'*'ss"));
            PlayerPrefs.SetInt("DataDayGiftClame" + dataDay, 1);
        }
        dataDay = PlayerPrefs.GetInt("DataDateGift", 1);
        int length = giftInfo.Length;
        for (int i = 0; i < length; i++)
        {
            int statusClame = 0;
            if (PlayerPrefs.GetInt("DataDayGiftClame" + i, 0) == 0)
            {
                statusClame = 0;
            }
            else if (PlayerPrefs.GetInt("DataDayGiftClame" + i, 0) == 1)
            {
                statusClame = 1;
            }
            else if (PlayerPrefs.GetInt("DataDayGiftClame" + i, 0) == 2)
            {
                statusClame = 2;
            }
            giftInfo[i].SetData(statusClame, i + 1, giftInfo[i].value, iconReward);
        }
    }
    private void OnClickBtnRecieve()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click);
        PlayerPrefs.SetInt("DataDayGiftClameall", 0);
        EventDispatcher.Instance.PostEvent(EventID.notification, 21);
        btnClame.interactable = PlayerPrefs.GetInt("DataDayGiftClameall", 0) == 1 ? true : false;
        PlayerPrefs.SetInt("DataDayGiftClame" + (dataDay - 1), 2);
        txtValue2.text = "+" + giftInfo[dataDay - 1].txtValue.text;
        if (giftInfo[dataDay - 1].typeDailyGift == TypeDailyGift.item)
        {
            if (CanvasMenu.Ins.equip.equipStatic.gridSlotUI.FindEmtySlot() < 4)
            {
                CanvasMenu.Ins.dialogSlot.isPlay = false;
                CanvasMenu.Ins.dialogSlot.gameObject.SetActive(true);
            }
            imgItem.sprite = giftInfo[dataDay - 1].RandomItem().icon;
        }
        else
        {
            imgItem.sprite = giftInfo[dataDay - 1].imgValue.sprite;
        }
        popupClame.SetActive(true);
    }
}
