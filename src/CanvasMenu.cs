/*
 * Main-menu controller and singleton that owns the persisted coin, gem and item data and the
 * labels that show them. Each coin or gem change loads DataCoin.json, adjusts the balance, saves
 * it and refreshes every label through SetTextCoin, so the labels always follow the file. Item
 * grants append entries to DataItem.json through AddItem. Gift-code results arrive through
 * GiftCodeManager.OnGiftCodeDone, which is subscribed in Start and removed in OnDestroy, and
 * become grants plus an entry array for the ResultGiftCode panel. Rewarded videos started from the
 * add-gem buttons pay gemVideo gems through CallBackVideo.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using dorteDex;
using UnityEngine.UI;
using Dashers;
using GDD;
using extension;

public class CanvasMenu : MonoBehaviour
{
    public static CanvasMenu Ins;
    /// <summary>
    /// Creates the stack on first access, so callers never get null. The gift panel pushes itself
    /// here when it loads and pops itself when it closes.
    /// </summary>
    public Stack<GameObject> listPopup
    {
        get
        {
            if (listPopupTemp == null)
            {
                listPopupTemp = new Stack<GameObject>();
            }
            return listPopupTemp;
        }
    }
    public GameObject exit;
    public GameObject loading;
    public GameObject home;
    public SelectLevel selectLevel;
    public EquipUI equip;
    public Gift giftUI;
    public Quest questUI;
    public Shop shopUI;
    public GameObject settingUI;
    public DialogSlot dialogSlot;
    public GameObject dialogVideo;
    /// <summary>
    /// Gems that a rewarded video watched from an add-gem button pays.
    /// </summary>
    public int gemVideo;
    public Button[] btnAddGem;
    public Text[] txtCoin;
    public Text[] txtGem;
    private int countTextCoin;
    private int countTextGem;
    private Stack<GameObject> listPopupTemp;
    /// <summary>
    /// Static, so the value survives scene reloads. It is false only on the first Start after
    /// launch, when the level selector is hidden; every later menu load opens the level selector.
    /// </summary>
    static bool isStartScene;
    public GameObject goIntro;
    [ContextMenu("Reset Playerpref")]
    void ResetData()
    {
        PlayerPrefs.DeleteAll();
    }
    public Sprite[] iconCoin;
    public Sprite[] iconBGItem;
    public Transform ResultGiftCodeUI;
    void Awake()
    {
        // Only the first instance becomes Ins. The main camera's aspect is forced to 16:9 whatever
        // the screen shape.
        if (Ins == null)
            Ins = this;
        Camera.main.aspect = 16f / 9f;
    }

    void CallBackVideo(bool isCheck)
    {
        // A video reported as not completed (false) grants nothing and opens no dialog.
        if (!isCheck) return;
        SaveDataGem(gemVideo);
        dialogVideo.SetActive(true);
    }

    void Start()
    {
        API.Instance.HideBanner();
        for (int i = 0; i < btnAddGem.Length; i++)
        {
            // Every add-gem button shows a rewarded video; the gems are paid and the dialog opens
            // only when the callback reports success.
            btnAddGem[i].onClick.AddListener(() =>
            {
                API.Instance.ShowReward(CallBackVideo);
            });
        }
        // Restores normal time in case the previous scene left it paused or slowed.
        Time.timeScale = 1;
        if (isStartScene == true)
        {
            Ins.selectLevel.gameObject.SetActive(true);
            // An IntroStart value of 1 shows the intro once and then moves to 2, so later loads
            // hide it; any other value hides it.
            if (PlayerPrefs.GetInt("IntroStart", 0) == 1)
            {
                goIntro.SetActive(true);
                PlayerPrefs.SetInt("IntroStart", 2);
            }
            else
            {
                goIntro.SetActive(false);
            }
        }
        else
        {
            isStartScene = true;
            Ins.selectLevel.gameObject.SetActive(false);
        }
        countTextCoin = txtCoin.Length;
        countTextGem = txtGem.Length;
        SetTextCoin();
        GiftCodeManager.OnGiftCodeDone += OnGiftCodeDone;
    }

    void OnDestroy()
    {
        GiftCodeManager.OnGiftCodeDone -= OnGiftCodeDone;
    }

    private void OnGiftCodeDone(string obj)
    {
        // Parses entries joined by '-', each written as type+value. For example, "gem+50-coin+100"
        // grants 50 gems and 100 coins and fills two result entries. Each grant is saved as soon
        // as its entry is parsed.
        string[] s = obj.Split('-');
        ItemGiftCodeData[] datas = new ItemGiftCodeData[s.Length];
        for (int i = 0; i < s.Length; i++)
        {
            string[] item = s[i].Split('+');
            // An entry with no '+' is skipped, and its slot in datas stays null.
            if (item.Length <= 1)
            {
                continue;
            }
            string type = item[0];
            int value = item[1].ConvertStringToInt();
            if (type == "gem")
            {
                // Gem and coin entries show iconCoin[1] or iconCoin[0] with the granted amount.
                datas[i]=new ItemGiftCodeData(iconCoin[1],iconBGItem[2],value);
                SaveDataGem(value);
            }
            else if (type == "coin")
            {
                datas[i] = new ItemGiftCodeData(iconCoin[0], iconBGItem[2], value);
                SaveDataCoin(value);
            }
            else if (type.Contains("vkn"))
            {
                // Types containing vkn, vkr or vkl add value copies of the item whose id
                // ConvertStringToInt reads from the type string, as Normal, Rare or Legendary. The
                // result entry shows a count of 1 on the matching background.
                Sprite s1= AddItem(type.ConvertStringToInt(), TypeItemDetail.Normal, value);
                datas[i] = new ItemGiftCodeData(s1, iconBGItem[0], 1);
            }
            else if (type.Contains("vkr"))
            {
                Sprite s1= AddItem(type.ConvertStringToInt(), TypeItemDetail.Rare, value);
                datas[i] = new ItemGiftCodeData(s1, iconBGItem[1], 1);
            }
            else if (type.Contains("vkl"))
            {
                Sprite s1= AddItem(type.ConvertStringToInt(), TypeItemDetail.Legendary, value);
                datas[i] = new ItemGiftCodeData(s1, iconBGItem[2], 1);
            }
        }
        ResultGiftCodeUI.GetComponent<ResultGiftCode>().Init(datas);
        datas = null;
    }

    #region EQUIPMENT
    public Sprite AddItem(int id, TypeItemDetail typeItemDetail, int count)
    {
        DataItem2 dataItem = null;
        ItemInfo item = DataControl.Ins.dataItem.FindItem(id, typeItemDetail);

        // An unknown id and type pair logs a message and returns a null sprite before the save
        // file is loaded.
        if (item == null)
        {
            Debug.Log("Dont find item");
            return null;
        }

        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItem, "pass");
        // Each copy calls GetNextId after the previous append, so the ids run in sequence. With a
        // last id of 4 and a count of 3, ids 5, 6 and 7 are added, each at level 1.
        for (int i = 0; i < count; i++)
        {
            dataItem.listData.Add(new DataItemInfo2(dataItem.GetNextId(), item.id, item.typeItem, item.typeItemDetail, 1));
        }
        Utils.SaveData<DataItem2>("DataItem.json", dataItem, true, "pass");
        return item.icon;
    }
    #endregion
    // tinh level bang he thong n+ n*witdh/100
    public static int GetResultItem(int level, int start, int[] ratio)
    {
        if (level <= 0)
        {
            return start;
        }
        // Compounds the percentages with integer division, one ratio per level, so ratio needs at
        // least level elements. With start 100 and ratio {10, 20}: level 1 gives 100 + 10 = 110,
        // and level 2 gives 110 + 22 = 132.
        int test = GetResultItem(level - 1, start, ratio);
        return test + test * ratio[level - 1] / 100;
    }
    #region COIN
    public void SetTextCoin()
    {
        long coin = GetDataCoin(0);
        long gem = GetDataCoin(1);
        for (int i = 0; i < txtCoin.Length; i++)
        {
            // Amounts below one million get group separators, such as 250,000. Larger amounts are
            // shown in millions rounded to a whole number, so 2,600,000 becomes "3M".
            if (coin < 1000000)
            {
                txtCoin[i].text = coin.ToString("n0");
            }
            else
            {
                txtCoin[i].text = (coin / 1000000f).ToString("n0") + "M";
            }
        }
        for (int i = 0; i < txtGem.Length; i++)
        {
            if (txtGem[i] == null) return;
            if (gem < 1000000)
            {
                txtGem[i].text = gem.ToString("n0");
            }
            else
            {
                txtGem[i].text = (gem / 1000000f).ToString("n0") + "M";
            }
        }
    }
    public bool SaveDataGem(int gem, bool isPlayAudio = true)
    {
        DataCoin dataCoin = null;
        Utils.LoadGameData<DataCoin>("DataCoin.json", ref dataCoin, "pass");

        // A spend larger than the balance returns false with nothing saved. For example, 5 gems
        // and a call with -10 leaves 5 gems.
        if (gem >= 0)
        {
            dataCoin.gem = dataCoin.gem + gem;
        }
        else
        {
            if (dataCoin.gem >= Mathf.Abs(gem))
            {
                dataCoin.gem = dataCoin.gem + gem;
            }
            else
            {
                return false;
            }
        }

        Utils.SaveData<DataCoin>("DataCoin.json", dataCoin, true, "pass");
        SetTextCoin();
        return true;
    }
    public void MoreGame()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }
    public void RateGame()
    {
        // Opens the store page built from this app's identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
    public void ResetCoin()
    {
        DataCoin dataCoin = null;
        Utils.LoadGameData<DataCoin>("DataCoin.json", ref dataCoin, "pass");
        {
            // Zeroes only the coin balance; gems are left as they are.
            dataCoin.coin = 0;
        }
        Utils.SaveData<DataCoin>("DataCoin.json", dataCoin, true, "pass");
        SetTextCoin();
    }
    public void ResetGem()
    {
        DataCoin dataCoin = null;
        Utils.LoadGameData<DataCoin>("DataCoin.json", ref dataCoin, "pass");
        {
            // Zeroes only the gem balance; coins are left as they are.
            dataCoin.gem = 0;
        }
        Utils.SaveData<DataCoin>("DataCoin.json", dataCoin, true, "pass");
        SetTextCoin();
    }

    public bool SaveDataCoin(long coin, bool isPlayAudio = true)
    {
        DataCoin dataCoin = null;
        Utils.LoadGameData<DataCoin>("DataCoin.json", ref dataCoin, "pass");

        // Follows the same rules as SaveDataGem, applied to the long coin balance.
        if (coin >= 0)
        {
            dataCoin.coin = dataCoin.coin + coin;
        }
        else
        {
            if (dataCoin.coin >= Mathf.Abs(coin))
            {
                dataCoin.coin = dataCoin.coin + coin;
            }
            else
            {
                return false;
            }
        }

        Utils.SaveData<DataCoin>("DataCoin.json", dataCoin, true, "pass");
        SetTextCoin();
        return true;
    }
    public long GetDataCoin(int id)
    {
        DataCoin dataCoin = null;
        Utils.LoadGameData<DataCoin>("DataCoin.json", ref dataCoin, "pass");
        // Id 0 reads coins, and any other id reads gems.
        if (id == 0)
        {
            return dataCoin.coin;
        }
        return dataCoin.gem;
    }
    #endregion
}
