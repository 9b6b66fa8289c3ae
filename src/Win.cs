/*
 * Victory screen. On enable it restores normal time, logs the cleared level, empties the item
 * slots, computes coin and gem in LoadReward before SaveData rewrites the map file, slides the
 * panel in, counts the coins up, and starts the ShowItem and ShowAniWin coroutines. ShowItem rolls
 * one drop per item-table row into the matching slot, checks the count against free slots, may
 * open the rate prompt, and only then reveals the navigation buttons. The reward button doubles
 * coin and gem after a rewarded ad. OnDisable saves the dropped items and credits the coin and
 * gem. Realtime waits and SetUpdate(true) keep the animations running whatever the time scale is.
 */
using DG.Tweening;
using extension;
using Firebase.Analytics;
using SubjectNerd.Utilities;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One drop slot on the victory screen; isNull marks it empty so that clicks and saving skip it.
/// </summary>
[System.Serializable]
public class ItemCollectWin
{
    public Button btn;
    public GameObject obj;
    public Image iconItem;
    public ParticleSystem eff;
    public TypeItem typeItem;
    public UI.Quality quality;
    public ItemInfo itemInfo;
    public int id;
    public bool isNull = true;

    /// <summary>
    /// Hides the slot, swaps in a fresh ItemInfo and clears its particles so the last drop's effect
    /// does not linger.
    /// </summary>
    public void SetEmty()
    {
        obj.SetActive(false);
        isNull = true;
        itemInfo = new ItemInfo();
        eff.Stop(true, UnityEngine.ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    /// <summary>
    /// The icon is picked by (int)typeItem, so iconSlotItem needs an entry for every item type that
    /// can drop.
    /// </summary>
    public void SetData(ItemInfo itemInfo, Sprite[] icon)
    {
        isNull = false;
        obj.SetActive(true);
        this.itemInfo = itemInfo;
        typeItem = itemInfo.typeItem;
        quality = (UI.Quality)itemInfo.typeItem;
        iconItem.sprite = icon[(int)typeItem];
    }
}

public class Win : MonoBehaviour
{
    public Button btnHome;
    public Button btnReplay;
    public Button btnNext;
    public Transform goLeft;
    public Text txtLevel;
    public Image sliderExp;
    public Text txtExp;
    public Text txtPercent;

    public Text txtMaxHit;
    public Text txtCoin;
    public Text txtGem;
    public Button btnReward;
    /// <summary>
    /// Amounts computed by LoadReward, possibly doubled by OnClickReward, and credited in
    /// OnDisable.
    /// </summary>
    int coin;
    int gem;

    public DetailItemWin detail;
    public ItemCollectWin[] listItemCollect;
    public GameObject txtWarning;
    public Text txtLevelUp;

    SkeletonGraphic aniWinTemp;
    /// <summary>
    /// Finds the SkeletonGraphic under the panel's second child on first use and caches it.
    /// </summary>
    SkeletonGraphic aniWin
    {
        get
        {
            if (aniWinTemp == null)
            {
                aniWinTemp = transform.GetChild(1).GetComponentInChildren<SkeletonGraphic>();
            }
            return aniWinTemp;
        }
    }
    public Sprite[] iconSlotItem;
    [SpineAnimation]
    public string[] aniShowWin;
    /// <summary>
    /// True when the level was already marked rewarded before this win; it keeps the double-reward
    /// button hidden.
    /// </summary>
    bool isRewarded;
    private void Start()
    {
        btnHome.onClick.AddListener(() => btnHome.AnimateBtn(OnClickBtnHome));
        btnNext.onClick.AddListener(() => btnNext.AnimateBtn(OnClickBtnNext));
        btnReplay.onClick.AddListener(() => btnReplay.AnimateBtn(OnClickBtnReplay));
        btnReward.onClick.AddListener(() => btnReward.AnimateBtn(OnClickReward));

        for (int i = 0; i < listItemCollect.Length; i++)
        {
            // Each listener captures its own copy of the index; capturing i would give every
            // button the loop's final value.
            int temp = i;
            listItemCollect[i].btn.onClick.AddListener(() =>
            {
                if (!listItemCollect[temp].isNull)
                {
                    detail.gameObject.SetActive(true);
                    detail.SetData(listItemCollect[temp].itemInfo, temp);
                }
            });
        }

        aniWin.AnimationState.Complete += AnimationState_Complete;
    }

    private void AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        // When the intro animation finishes, the graphic switches to the looping one.
        if (trackEntry.Animation.name == aniShowWin[1])
        {
            aniWin.AnimationState.ClearTracks();
            aniWin.AnimationState.SetAnimation(0, aniShowWin[2], true);
        }
    }

    private void OnClickReward()
    {
        // Nothing happens unless the ad reports success.
        System.Action<bool> callback = (a) =>
        {
            if (!a)
                return;
            // Disabling the button prevents a second doubling.
            btnReward.interactable = false;
            // The counter animates from coin to twice coin over 0.6s; the tween takes its range
            // before coin is doubled below.
            DOTween.To(x =>
            {
                txtCoin.text = string.Empty + x;
            }, coin, coin * 2, 0.6f).SetUpdate(true);
            txtGem.text = string.Empty + gem * 2;
            coin = coin * 2;
            gem = gem * 2;
        };
        API.Instance.ShowReward(a => callback(a));
    }

    /// <summary>
    /// Turns the three navigation buttons on or off together.
    /// </summary>
    void SetClick(bool value)
    {
        btnHome.interactable = value;
        btnNext.interactable = value;
        btnReplay.interactable = value;
    }


    /// <summary>
    /// Animates the bar from its current fill to exp/nextExp over 0.6s, e.g. 45 of 100 gives 0.45
    /// and "45.0%". If it reaches 1, the player leveled up: the bar restarts from 0 toward the
    /// player's new exp ratio and a level-up label rises from y 132 to 200, fading after 0.6s.
    /// </summary>
    public void UpdateExp(float exp, float nextExp)
    {
        DOTween.To(x =>
        {
            sliderExp.fillAmount = x;
            txtPercent.text = (x * 100f).ToString("f1") + "%";
        }, sliderExp.fillAmount, exp / nextExp, 0.6f).SetUpdate(true).OnComplete(() =>
         {
             if (sliderExp.fillAmount >= 1f)
             {
                 sliderExp.fillAmount = 0f;
                 DOTween.To(x =>
                 {
                     sliderExp.fillAmount = x;
                     txtPercent.text = (x * 100f).ToString("f1") + "%";
                 }, sliderExp.fillAmount, GameManager.Ins.spawnManager.playerControl.exp / GameManager.Ins.spawnManager.playerControl.nextExp, 0.3f);
                 txtExp.text = "Level " + GameManager.Ins.spawnManager.playerControl.level;
                 txtLevelUp.gameObject.SetActive(true);
                 txtLevelUp.transform.DOKill();
                 txtLevelUp.DOKill();
                 txtLevelUp.transform.localPosition = new Vector3(txtLevelUp.transform.localPosition.x, 132f);
                 txtLevelUp.ChangeColor(Config.colorNormal);
                 txtLevelUp.transform.DOLocalMoveY(200f, 1f).SetUpdate(true);
                 txtLevelUp.DOFade(0f, 1f).SetDelay(0.6f).SetUpdate(true).OnComplete(() =>
                 {
                     txtLevelUp.gameObject.SetActive(false);
                 });
             }
         }).SetUpdate(true);
    }

    /// <summary>
    /// Coin starts with what was collected during play. A first clear adds the level's coin and
    /// sets its gem, e.g. 40 collected plus 100 with 5 gem gives 140 and 5. A level already
    /// rewarded gives collected coins only and 0 gem.
    /// </summary>
    void LoadReward()
    {
        coin = GameManager.Ins.spawnManager.playerControl.coinCollect;
        isRewarded = MapControl.Ins.dataMap.listStage[MapControl.Ins.stage].listLevel[MapControl.Ins.level].isReward;
        if (!MapControl.Ins.dataMap.listStage[MapControl.Ins.stage].listLevel[MapControl.Ins.level].isReward)
        {
            coin += MapControl.Ins.dataMap.listStage[MapControl.Ins.stage].listLevel[MapControl.Ins.level].coin;
            gem = MapControl.Ins.dataMap.listStage[MapControl.Ins.stage].listLevel[MapControl.Ins.level].gem;
        }
        else
        {
            gem = 0;
        }
    }

    /// <summary>
    /// Resets the tracks, keeps the graphic hidden for 0.3s of real time, then shows it and plays
    /// the intro.
    /// </summary>
    IEnumerator ShowAniWin()
    {
        aniWin.AnimationState.ClearTracks();
        aniWin.AnimationState.SetAnimation(0, aniShowWin[0], false);
        aniWin.gameObject.SetActive(false);
        yield return new WaitForSecondsRealtime(0.3f);
        aniWin.gameObject.SetActive(true);
        aniWin.AnimationState.ClearTracks();
        aniWin.AnimationState.SetAnimation(0, aniShowWin[1], false);
    }

    /// <summary>
    /// Number of slots filled this win, compared with MapControl.countSlot in ViewSlotItem.
    /// </summary>
    int countRandItem;
    /// <summary>
    /// Stage and level captured on enable; ShowItem reads these, and Replay writes them back into
    /// MapControl.
    /// </summary>
    int levelBK;
    int stageBK;
    private void OnEnable()
    {
        // Gameplay may have changed the time scale, so normal time and the fixed step are
        // restored.
        if (Time.timeScale != 1f)
        {
            Time.timeScale = 1f;
        }
        Time.fixedDeltaTime = 0.02f;
        levelBK = MapControl.Ins.level;
        stageBK = MapControl.Ins.stage;
        // Indices are zero-based, so level 0 of stage 0 shows "Level 1 - Stage 1".
        txtLevel.text = "Level " + (levelBK + 1) + " - Stage " + (stageBK + 1);
        FirebaseAnalytics.LogEvent("Pass", "Level", string.Empty + (levelBK + 1) + "_" + (stageBK + 1));

        for (int i = 0; i < listItemCollect.Length; i++)
        {
            listItemCollect[i].SetEmty();
        }
        txtWarning.SetActive(false);

        btnHome.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);
        btnReplay.gameObject.SetActive(false);

        txtExp.text = "Level " + GameManager.Ins.spawnManager.playerControl.level;
        sliderExp.fillAmount = GameManager.Ins.spawnManager.playerControl.exp / GameManager.Ins.spawnManager.playerControl.nextExp;
        StartCoroutine(ShowItem());

        // While Rate is still 0, CountRate is raised by one on each win.
        if (PlayerPrefs.GetInt("Rate") == 0)
        {
            int countRate = PlayerPrefs.GetInt("CountRate", 0);
            PlayerPrefs.SetInt("CountRate", ++countRate);
        }
        countRandItem = 0;
        // LoadReward must run before SaveData so it reads isReward before the map data is
        // replaced.
        LoadReward();
        SaveData();
        btnReward.gameObject.SetActive(false);
        txtExp.text = "Level " + GameManager.Ins.spawnManager.playerControl.level;
        // The panel slides from x 1434 to 640 over 0.3s; the coin count then runs from 0 after a
        // 1.2s delay, and the reward button appears only at the end, and only if the level had not
        // been rewarded.
        goLeft.transform.localPosition = new Vector3(1434f, 0f);
        txtGem.text = " " + gem;
        goLeft.transform.DOLocalMoveX(640f, 0.3f).SetUpdate(true).OnComplete(() =>
         {
             DOTween.To(x =>
             {
                 txtCoin.text = " " + x.ToString("f0");
             }, 0, coin, 0.6f).SetDelay(1.2f).SetUpdate(true).OnComplete(() =>
              {
                  btnReward.gameObject.SetActive(!isRewarded);
              });
         });
        txtMaxHit.text = " " + GameManager.Ins.uiGamePlay.totalComboHit;
        btnReward.interactable = true;
        try
        {
            StartCoroutine(ShowAniWin());
        }
        catch { }
    }

    /// <summary>
    /// After a 1.7s real-time wait the player's exp is saved, then each table row i is rolled once.
    /// Random.Range(0, 100) gives 0 to 99 and a drop happens when it is at most drop[i], so 30
    /// succeeds on 31 of 100 values. Each drop waits 1s, restarts slot i's particles, waits 0.1s,
    /// then fills slot i with the item FindItem picks using the level's rarity ratios.
    /// </summary>
    IEnumerator ShowItem()
    {
        yield return new WaitForSecondsRealtime(1.7f);
        GameManager.Ins.spawnManager.playerControl.SaveExp();
        for (int i = 0; i < MapControl.Ins.dataMap.listStage[stageBK].listLevel[levelBK].typeItem.Count; i++)
        {
            int ratio = MapControl.Ins.dataMap.listStage[stageBK].listLevel[levelBK].drop[i];
            int rand = Random.Range(0, 100);
            if (rand <= ratio)
            {
                yield return new WaitForSecondsRealtime(1f);
                countRandItem++;
                listItemCollect[i].eff.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                listItemCollect[i].eff.Play(true);
                yield return new WaitForSecondsRealtime(0.1f);
                try
                {
                    listItemCollect[i].SetData(DataControl.Ins.dataItem.FindItem(MapControl.Ins.dataMap.listStage[stageBK].listLevel[levelBK].typeItem[i], MapControl.Ins.dataMap.listStage[stageBK].listLevel[levelBK].ratioNormal, MapControl.Ins.dataMap.listStage[stageBK].listLevel[levelBK].ratioRare, MapControl.Ins.dataMap.listStage[stageBK].listLevel[levelBK].ratioLeg), iconSlotItem);
                }
                catch
                {

                }
            }
        }
        try
        {
            // Once rolling is done, the drop count is checked against the free slots.
            ViewSlotItem();
        }
        catch { }
        yield return new WaitForSecondsRealtime(1f);
        // Only the first matching milestone is checked. Each prompt opens once, since its flag is
        // set, and only while Rate is 0.
        if (stageBK == 0 && levelBK == 9 && PlayerPrefs.GetInt("RateMap10") == 0)
        {
            if (PlayerPrefs.GetInt("Rate") == 0)
            {
                PlayerPrefs.SetInt("RateMap10", 1);
                CanvasGamePlay.Ins.rateObj.SetActive(true);
            }
        }
        else if (stageBK == 1 && levelBK == 5 && PlayerPrefs.GetInt("RateMap26") == 0)
        {
            if (PlayerPrefs.GetInt("Rate") == 0)
            {
                PlayerPrefs.SetInt("RateMap26", 1);
                CanvasGamePlay.Ins.rateObj.SetActive(true);
            }
        }
        else if (stageBK == 1 && levelBK == 9 && PlayerPrefs.GetInt("RateMap29") == 0)
        {
            if (PlayerPrefs.GetInt("Rate") == 0)
            {
                PlayerPrefs.SetInt("RateMap29", 1);
                CanvasGamePlay.Ins.rateObj.SetActive(true);
            }
        }
        // The buttons appear only after the drops are rolled, so the panel cannot be left before
        // they are known.
        btnHome.gameObject.SetActive(true);
        btnNext.gameObject.SetActive(true);
        btnReplay.gameObject.SetActive(true);
    }

    /// <summary>
    /// The warning shows when more items dropped than there are free slots, e.g. 3 drops with
    /// countSlot 2.
    /// </summary>
    public void ViewSlotItem()
    {
        if (MapControl.Ins.countSlot < countRandItem)
        {
            txtWarning.SetActive(true);
        }
        else
        {
            txtWarning.SetActive(false);
        }
    }

    /// <summary>
    /// Empties slot i, lowers the drop count and refreshes the warning.
    /// </summary>
    public void SellItem(int i)
    {
        listItemCollect[i].SetEmty();
        countRandItem--;
        ViewSlotItem();
    }
    /// <summary>
    /// Loads DataMap.json, opens the next map from the current stage and level, writes the file
    /// back, and replaces the in-memory map data.
    /// </summary>
    void SaveData()
    {
        DataListMap dataSave = null;
        Utils.LoadGameData<DataListMap>("DataMap.json", ref dataSave, "pass");
        dataSave.OpenNextMap(MapControl.Ins.stage, MapControl.Ins.level, false);
        Utils.SaveData("DataMap.json", dataSave, true, "pass");
        // A Replay from here reads the level as rewarded.
        MapControl.Ins.dataMap = dataSave;
    }

    /// <summary>
    /// Runs whenever the panel is deactivated, including through Replay. It returns the game to the
    /// playing state, appends the dropped items to DataItem.json and credits coin and gem.
    /// </summary>
    private void OnDisable()
    {
        GameManager.Ins.gameState = GameState.playing;
        DataItem2 dataSave = null;
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataSave, "pass");
        // Saves the dropped items (slot i holds table row i's drop), up to the free-slot count.
        for (int i = 0, saved = 0; i < listItemCollect.Length && saved < MapControl.Ins.countSlot; i++)
        {
            if (listItemCollect[i].isNull || listItemCollect[i].itemInfo == null) continue;
            saved++;
            // Each stored item gets a fresh id from GetNextId.
            dataSave.listData.Add(new DataItemInfo2(dataSave.GetNextId(), listItemCollect[i].itemInfo.id, listItemCollect[i].itemInfo.typeItem, listItemCollect[i].itemInfo.typeItemDetail, 1));
            PlayerPrefs.SetInt("noti" + 10, 10);
        }
        Utils.SaveData("DataItem.json", dataSave, true, "pass");
        // The credited amounts are doubled if the reward ad was completed.
        DataControl.Ins.SaveDataCoin(coin, true);
        DataControl.Ins.SaveDataGem(gem, true);
    }

    void OnClickBtnReplay()
    {
        SoundManager.Ins.Stop(TypeAudioGroup.fx);
        // Restores the won stage and level before the map is rebuilt with the same hero.
        MapControl.Ins.level = levelBK;
        MapControl.Ins.stage = stageBK;
        GameManager.Ins.spawnManager.CleanMap();
        GameManager.Ins.spawnManager.ReStartMap(GameManager.Ins.spawnManager.heroType);
        SoundManager.Ins.PlayMusic(TypeClip.musicGamePlay, 0.6f);
        // Hiding the panel triggers OnDisable, which saves the drops and currency.
        gameObject.SetActive(false);
    }

    void OnClickBtnNext()
    {
        CanvasGamePlay.Ins.Loading1();
        SoundManager.Ins.StopClip(TypeClip.win);
        // The current music fades over 1.7s before the menu music starts.
        SoundManager.Ins.FadeMusic(() => SoundManager.Ins.PlayMusic(TypeClip.musicMenu, 1f), 1.7f);
        // Marks that the next map should open when the menu scene loads.
        MapControl.Ins.isNextMap = true;
        GameManager.Ins.LoadScene(0);
    }
    /// <summary>
    /// Returns to scene 0 like Next, but does not set isNextMap.
    /// </summary>
    void OnClickBtnHome()
    {
        CanvasGamePlay.Ins.Loading1();
        SoundManager.Ins.FadeMusic(() => SoundManager.Ins.PlayMusic(TypeClip.musicMenu, 1f), 1.7f);
        SoundManager.Ins.Stop(TypeAudioGroup.fx);
        GameManager.Ins.LoadScene(0);
    }
}
