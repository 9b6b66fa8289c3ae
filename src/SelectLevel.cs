/*
 * Runs the stage and level selection menu. On start it reads stored preferences to decide whether
 * to pop up the starter pack offer, wires the menu buttons, and listens for notification events
 * that toggle badge dots and save their state. Each time the menu is enabled, LoadataMap rebuilds
 * the page dots, unlocks levels from MapControl's saved map data, puts the selection marker on the
 * current level and shows only that stage's page. Paging by arrow buttons or by a swipe seen in
 * Update shares currStage and countStage with GotoStage, ShowLine and UpdateDot, which redraw the
 * background, the progress path and the dot indicator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using dorteDex;
using extension;

public class SelectLevel : MonoBehaviour
{
    [SerializeField] public MissionTargetUI MissionTargetUI;
    [SerializeField] public Button btnBack;
    [SerializeField] public Button btnGift;
    [SerializeField] public Button btnAchievment;
    [SerializeField] public Button btnSetting;
    [SerializeField] public Button btnShop;
    [SerializeField] public Button btnIcon;
    [SerializeField] public Button btnShop2;
    [SerializeField] public Button btnEquipment;
    [SerializeField] public Button btnEquipment2;
    [SerializeField] public Button btnSurvivalMode;
    /// <summary>
    /// Every entry gets the same handler, which opens the shop on tab index 5.
    /// </summary>
    [SerializeField] public Button[] btnAddGem;
    [SerializeField] public Button btnGiftCode;
    [SerializeField] public Button btnStarterPack;

    /// <summary>
    /// Page arrows; their visibility is kept in step with currStage by GotoStage, LoadataMap and
    /// the two paging methods.
    /// </summary>
    [SerializeField] public Button btnNext, btnPre;
    /// <summary>
    /// LoadataMap fills these two from MapControl.GetMapCurrent.
    /// </summary>
    [SerializeField] public int stageSelected;
    [SerializeField] public int levelSelected;
    [SerializeField] public float startX;
    [SerializeField] public float offsetX;
    [SerializeField] public float timeMove;
    [SerializeField] public Ease typeMove;
    [SerializeField] public Transform parentGrid;
    /// <summary>
    /// Zero-based index of the stage page on screen; it indexes bgSelect and the children of
    /// parentDot and listStage.
    /// </summary>
    private int currStage;
    /// <summary>
    /// Number of stage pages, taken from listStage's child count.
    /// </summary>
    private int countStage;
    /// <summary>
    /// Marker that is reparented under the current level's button by LoadataMap.
    /// </summary>
    public Transform curTransformSelect;
    public Transform listStage;
    public Text txtNameMission;
    public Text txtNameHero;
    public Text txtLevelHero;
    public Image imgHero;
    public Image imgExp;
    public GameObject notiEquip;
    public GameObject notiGift;
    public GameObject notiAchie;
    /// <summary>
    /// One background per stage, indexed by currStage, so it needs at least as many entries as
    /// listStage has children.
    /// </summary>
    public Sprite[] bgSelect;
    public Transform parentDot;
    public GameObject prefabDot;
    public Image imgBgSelect;
    public GameObject introUpgradeShop;
    /// <summary>
    /// Marker sprites: [0] is the default, [1] is used on odd-numbered stages (1-based) at level
    /// indices 4 and 9, and [2] on even-numbered stages at level index 9.
    /// </summary>
    public Sprite[] iconSelect;
    /// <summary>
    /// ShowLine turns on the first number_pass segments and hides the rest.
    /// </summary>
    public GameObject[] listLine;
    public Text txtStage;
    public Transform starterPackResultUI;
    /// <summary>
    /// PlayerPrefs key holding the time the daily starter pack popup last opened, written with the
    /// custom pattern used in Start.
    /// </summary>
    const string DATA_DAILY_PACK = "DataDailypack";
    public Transform GiftCodeUI;
    public Transform starterpackUI;
    /// <summary>
    /// [0] marks an inactive page dot and [1] marks the current page.
    /// </summary>
    public Sprite[] iconDot;
    public GameObject bgLine;
    public GameObject effLine;
    public ParticleSystem _eff;
    /// <summary>
    /// The running path tween is kept so ShowLine can kill it before it builds a new one for
    /// another page.
    /// </summary>
    Tweener _tweener;
    /// <summary>
    /// Recomputed every frame by Update; swipes only turn the page while it is false.
    /// </summary>
    private bool isSelect;
    void Start()
    {
        var realDateTime = System.DateTime.Now;

        // ParseExact needs this pattern to give the same text as the quoted ToString pattern used
        // when saving; if the two drift apart, parsing the saved value fails.
        var typeDateTime = "yyyy##MM##dd HH*mm*ss";

        // On the first run the key is seeded with the current time, so the difference is zero and
        // the 24-hour branch cannot fire on first launch.
        if (PlayerPrefs.GetString(DATA_DAILY_PACK, "empty") == "empty")
        {
            PlayerPrefs.SetString(DATA_DAILY_PACK, realDateTime.ToString("yyyy'##'MM'##'dd' 'HH'*'mm'*'ss"));
        }

        // A null format provider means the current culture is used for parsing.
        System.DateTime oldDate = System.DateTime.ParseExact(PlayerPrefs.GetString(DATA_DAILY_PACK, realDateTime.ToString("yyyy'##'MM'##'dd' 'HH'*'mm'*'ss")), typeDateTime, null); // Ngày lưu
        System.TimeSpan difference = realDateTime - oldDate;

        // The starter pack can open on first play, after the first loss, and once a day, and each
        // path requires DATASTARTERPACK to be 0 and IntroStart to be at least 3. PlayFirstTime is
        // set only when the popup actually opens, so while IntroStart is below 3 the check repeats
        // on every Start.
        if (PlayerPrefs.GetInt("PlayFirstTime", 0) == 0)
        {
            if (PlayerPrefs.GetInt("DATASTARTERPACK", 0) == 0)
            {

                if (PlayerPrefs.GetInt("IntroStart", 0) >= 3)
                {
                    PlayerPrefs.SetInt("PlayFirstTime", 1);
                    starterpackUI.gameObject.SetActive(true);
                }
            }
        }
        // Moving PlayFirstLose from 1 to 2 makes this path fire a single time.
        if (PlayerPrefs.GetInt("PlayFirstLose", 0) == 1)
        {
            if (PlayerPrefs.GetInt("DATASTARTERPACK", 0) == 0)
            {
                if (PlayerPrefs.GetInt("IntroStart", 0) >= 3)
                {
                    PlayerPrefs.SetInt("PlayFirstLose", 2);
                    starterpackUI.gameObject.SetActive(true);
                }
            }

        }
        // The timestamp is reset only when the popup opens. For example, saved 10:00 yesterday and
        // now 11:00 gives 25 hours, so it opens and saves 11:00, and the next daily popup needs a
        // Start after 11:00 tomorrow.
        if (difference.TotalHours >= 24)
        {
            if (PlayerPrefs.GetInt("IntroStart", 0) >= 3)
            {
                if (PlayerPrefs.GetInt("DATASTARTERPACK", 0) == 0)
                {
                    starterpackUI.gameObject.SetActive(true);
                    PlayerPrefs.SetString(DATA_DAILY_PACK, realDateTime.ToString("yyyy'##'MM'##'dd' 'HH'*'mm'*'ss"));
                }
            }
        }

        btnBack.onClick.AddListener(() => btnBack.AnimateBtn(OnClickBack));
        btnGift.onClick.AddListener(() => btnGift.AnimateBtn(OnClickGift));
        btnAchievment.onClick.AddListener(() => btnAchievment.AnimateBtn(OnClickQuest));
        btnEquipment.onClick.AddListener(() => btnEquipment.AnimateBtn(OnClickEquip));
        // Unlike btnEquipment, this button skips AnimateBtn and also reveals btnShop2.
        btnEquipment2.onClick.AddListener(() =>
        {
            OnClickEquip();
            btnShop2.gameObject.SetActive(true);
        });
        btnPre.onClick.AddListener(() => btnPre.AnimateBtn(OnClickBtnPrePage));
        btnNext.onClick.AddListener(() => btnNext.AnimateBtn(OnClickBtnNextPage));
        btnShop.onClick.AddListener(() => btnShop.AnimateBtn(OnClickShop));
        // The icon opens the shop directly, with no button animation.
        btnIcon.onClick.AddListener(OnClickShop);
        for (int i = 0; i < btnAddGem.Length; i++)
        {
            // Each lambda captures its own copy. The for loop's i is one shared variable, so
            // without the copy every handler would read i after the loop, equal to Length, and
            // index past the array.
            var temp = i;
            btnAddGem[temp].onClick.AddListener(() => btnAddGem[temp].AnimateBtn(() =>
            {
                CanvasMenu.Ins.shopUI.gameObject.SetActive(true);
                CanvasMenu.Ins.shopUI.OnClickTab(5, true);
            }));
        }
        btnGiftCode.onClick.AddListener(() => btnGiftCode.AnimateBtn(OnClickGiftCode));

        // The starter pack button stays visible only while DATASTARTERPACK is 0.
        if (PlayerPrefs.GetInt("DATASTARTERPACK", 0) == 0)
        {
            btnStarterPack.gameObject.SetActive(true);
        }
        else
        {
            btnStarterPack.gameObject.SetActive(false);
        }
        btnStarterPack.onClick.AddListener(() => btnStarterPack.AnimateBtn(OnclickStarterPack));
        // Opening the shop from this button also hides the upgrade intro.
        btnShop2.onClick.AddListener(() =>
        {
            OnClickShop();
            introUpgradeShop.SetActive(false);

        });

        btnSetting.onClick.AddListener(() => btnSetting.AnimateBtn(OnClickSetting));
        btnSurvivalMode.onClick.AddListener(() => btnSurvivalMode.AnimateBtn(() =>
        {
            // The mode is set on MapControl before the mission target panel opens, so the panel
            // sees survival mode.
            MapControl.Ins.modeGame = ModeGame.Servival;
            MissionTargetUI.gameObject.SetActive(true);
        }));
        // LoadataMap sets this too, because OnEnable runs before Start on the first activation.
        countStage = listStage.childCount;
        LoadDataHero();
        // The payload is cast to int and matched against EventNotify values, and other values are
        // ignored. Each badge stores its state under "noti" plus its enable value, saving either
        // the enable or the disable value; OnEnable compares the stored value with the enable
        // value to restore the badge.
        EventDispatcher.Instance.RegisterListener(EventID.notification, (p_param) =>
        {
            int p = (int)p_param;
            switch (p)
            {
                case (int)EventNotify.enableNotiEquip:
                    notiEquip.SetActive(true);
                    PlayerPrefs.SetInt("noti" + (int)EventNotify.enableNotiEquip, (int)EventNotify.enableNotiEquip);

                    break;
                case (int)EventNotify.disableNotiEquip:
                    notiEquip.SetActive(false);
                    PlayerPrefs.SetInt("noti" + (int)EventNotify.enableNotiEquip, (int)EventNotify.disableNotiEquip);
                    break;

                case (int)EventNotify.enableNotiGift:
                    notiGift.SetActive(true);
                    PlayerPrefs.SetInt("noti" + (int)EventNotify.enableNotiGift, (int)EventNotify.enableNotiGift);
                    break;
                case (int)EventNotify.disableNotiGift:
                    notiGift.SetActive(false);
                    PlayerPrefs.SetInt("noti" + (int)EventNotify.enableNotiGift, (int)EventNotify.disableNotiGift);
                    break;
                case (int)EventNotify.enableNotiAchie:
                    notiAchie.SetActive(true);
                    PlayerPrefs.SetInt("noti" + (int)EventNotify.enableNotiAchie, (int)EventNotify.enableNotiAchie);
                    break;
                case (int)EventNotify.disableNotiAchie:
                    notiAchie.SetActive(false);
                    PlayerPrefs.SetInt("noti" + (int)EventNotify.enableNotiAchie, (int)EventNotify.disableNotiAchie);
                    break;
            }
        });
        // The flag is cleared first so the jump happens once. Calling the level's own click
        // handler opens the level at MapControl's stage and level as if the player had tapped it.
        if (MapControl.Ins.isNextMap == true)
        {
            MapControl.Ins.isNextMap = false;
            listStage.GetChild(MapControl.Ins.stage).GetComponent<StageInfo>().listLevel[MapControl.Ins.level].OnClickBtn();
        }
    }
    void OnclickStarterPack()
    {
        starterpackUI.gameObject.SetActive(true);
    }
    void OnClickGiftCode()
    {
        // When the returned value is 4 or less, the slot dialog also opens with isPlay false; the
        // gift code panel opens either way.
        int emptyCount = CanvasMenu.Ins.equip.equipStatic.gridSlotUI.FindEmtySlot();
        if (emptyCount <= 4)
        {
            CanvasMenu.Ins.dialogSlot.isPlay = false;
            CanvasMenu.Ins.dialogSlot.gameObject.SetActive(true);
        }
        GiftCodeUI.gameObject.SetActive(true);
    }
    public void LoadDataHero()
    {
        // Finds the hero for MapControl.heroType, loads its saved data into heroInfo2 through the
        // ref argument, then fills the labels. The bar shows exp as a ratio of the next level's
        // requirement from DataControl.
        HeroInfo heroCurrentInUsed = DataControl.Ins.dataHero.FindHero(MapControl.Ins.heroType);
        Utils.LoadGameData(heroCurrentInUsed.fileDataHero, ref heroCurrentInUsed.heroInfo2, "pass");
        txtNameHero.text = heroCurrentInUsed.nameHero;
        txtLevelHero.text = "Level " + heroCurrentInUsed.heroInfo2.currentLevel;
        imgHero.sprite = heroCurrentInUsed.iconHero;
        imgExp.fillAmount = heroCurrentInUsed.heroInfo2.exp / DataControl.Ins.GetNextExp(heroCurrentInUsed.heroInfo2.currentLevel);
    }
    void UpdateDot()
    {
        // The label is 1-based: currStage 2 shows "Stage 3" and gives the third dot iconDot[1].
        txtStage.text = "Stage " + (currStage + 1);
        for (int i = 0; i < parentDot.childCount; i++)
        {
            if (i == currStage)
            {
                parentDot.GetChild(i).GetComponent<Image>().sprite = iconDot[1];
            }
            else
            {
                parentDot.GetChild(i).GetComponent<Image>().sprite = iconDot[0];
            }
        }
    }
    void OnClickSetting()
    {
        CanvasMenu.Ins.settingUI.SetActive(true);
    }
    void OnClickShop()
    {
        CanvasMenu.Ins.shopUI.gameObject.SetActive(true);
    }

    public void LoadataMap()
    {
        GameObject dot;
        countStage = listStage.childCount;
        // Dots are spawned only beyond those already there, so enabling again does not duplicate
        // them. With 5 stages and 5 existing dots, the loop does not run.
        int previousDot = parentDot.childCount;
        for (int i = previousDot; i < countStage; i++)
        {
            dot = prefabDot.Spawn(parentDot);
            dot.GetComponent<Image>().sprite = iconDot[0];
            dot.transform.localScale = new Vector3(1, 1, 1);
        }
        // The saved map is reloaded before its statuses are read.
        MapControl.Ins.LoadDataMap();
        // A level with status 1 or more is unlocked and clickable. Stage i and level j in dataMap
        // must line up with listStage child i and listLevel[j].
        for (int i = 0; i < countStage; i++)
        {
            for (int j = 0; j < MapControl.Ins.dataMap.listStage[i].listLevel.Count; j++)
            {
                if (MapControl.Ins.dataMap.listStage[i].listLevel[j].status >= 1)
                {
                    listStage.GetChild(i).GetComponent<StageInfo>().listLevel[j].btn.interactable = true;
                    listStage.GetChild(i).GetComponent<StageInfo>().listLevel[j].Init(i, j, true);
                }
                else
                {
                    listStage.GetChild(i).GetComponent<StageInfo>().listLevel[j].btn.interactable = false;
                    listStage.GetChild(i).GetComponent<StageInfo>().listLevel[j].Init(i, j, false);
                }
            }
        }
        int stageCurr = 0;
        int levelCurr = 0;
        MapControl.Ins.GetMapCurrent(ref stageCurr, ref levelCurr);
        levelSelected = levelCurr;
        stageSelected = stageCurr;
        // The marker becomes the first child of the current level, so it draws behind that level's
        // other children, and it is centred on it.
        curTransformSelect.SetParent(listStage.GetChild(stageCurr).GetComponent<StageInfo>().listLevel[levelCurr].transform);
        curTransformSelect.transform.SetAsFirstSibling();
        curTransformSelect.transform.localPosition = new Vector3(0, 0, 0);
        // (stageCurr + 1) % 2 != 0 holds for even indices, which are stages 1, 3 and 5 and so on.
        // For example, stageCurr 0 with levelCurr 4 uses iconSelect[1], and stageCurr 1 with
        // levelCurr 9 uses iconSelect[2].
        if ((stageCurr + 1) % 2 != 0)
        {
            if (levelCurr == 4 || levelCurr == 9)
            {
                curTransformSelect.GetComponent<Image>().sprite = iconSelect[1];
            }
            else
            {
                curTransformSelect.GetComponent<Image>().sprite = iconSelect[0];
            }

        }
        else
        {
            if (levelCurr == 9)
            {
                curTransformSelect.GetComponent<Image>().sprite = iconSelect[2];
            }
            else
            {
                curTransformSelect.GetComponent<Image>().sprite = iconSelect[0];
            }
        }

        // The marker sprites can differ in size, so the image is resized to the chosen sprite.
        curTransformSelect.GetComponent<Image>().SetNativeSize();
        GotoStage(stageCurr);
        ShowLine(stageCurr);

        // Only the current stage's page stays active. Its levels fade in over 1 second each,
        // staggered by 0.02 seconds per index, so level index 9 starts after 0.18 seconds.
        for (int i = 0; i < countStage; i++)
        {
            if (i == stageCurr)
            {
                listStage.GetChild(i).gameObject.SetActive(true);
                int count = listStage.GetChild(i).GetComponent<StageInfo>().listLevel.Length;
                for (int k = 0; k < count; k++)
                {
                    if (k == count - 1)
                    {
                        listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().alpha = 0;
                        listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(k * 0.02f);
                    }
                    else
                    {
                        listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().alpha = 0;
                        listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(k * 0.02f);
                    }
                }
            }
            else
            {
                listStage.GetChild(i).gameObject.SetActive(false);
            }
        }

        // These run after GotoStage, which always shows btnPre; on the first page the previous
        // arrow is hidden, and on the last page the next arrow is hidden.
        if (currStage == 0)
        {
            btnPre.gameObject.SetActive(false);
            btnNext.gameObject.SetActive(true);
        }
        if (currStage == countStage - 1)
        {
            btnNext.gameObject.SetActive(false);
            btnPre.gameObject.SetActive(true);
        }
        UpdateDot();
    }
    void ShowLine(int stage)
    {
        // The old path tween and particles are stopped so a page change does not leave the
        // previous animation running.
        if (_tweener != null)
            _tweener.Kill();
        _eff.Stop();
        // Turning bgLine off and on in the same call runs OnDisable and then OnEnable on it and
        // its components.
        bgLine.SetActive(false);

        bgLine.SetActive(true);
        // One less than the number of passed levels in the stage, which is the number of segments
        // between them. For example, 4 passed levels give 3 segments and a 4-point path.
        int number_pass = MapControl.Ins.dataMap.FindPassMissionInStage(stage) - 1;
        effLine.SetActive(number_pass >= 1);
        if (number_pass >= 1)
        {
            Vector3[] path = new Vector3[number_pass + 1];
            for (int i = 0; i < number_pass + 1; i++)
            {
                path[i] = listStage.GetChild(0).GetComponent<StageInfo>().listLevel[i].transform.position;
            }
            effLine.transform.position = listStage.GetChild(0).GetComponent<StageInfo>().listLevel[0].transform.position;
            // The trip takes number_pass / 0.7 seconds at constant speed after a 1-second delay; 3
            // segments take about 4.29 seconds. OnPlay switches the particle emission on.
            _tweener = effLine.transform.DOPath(path, number_pass / 0.7f, PathType.Linear).SetEase(Ease.Linear).SetDelay(1)
                .OnPlay(() =>
            {
                var emission = _eff.emission;
                emission.enabled = true;
            });
            _eff.Play();
            // Restarting on completion loops the trip, and emission is switched off each time a
            // trip ends.
            _tweener.OnComplete(() =>
            {
                _tweener.Restart();
                var emission = _eff.emission;
                emission.enabled = false;
            });
        }
        // For example, number_pass 3 shows listLine[0] to [2]. When number_pass is 0 or less,
        // every segment is hidden.
        for (int i = 0; i < listLine.Length; i++)
        {
            if (i < number_pass)
            {
                listLine[i].SetActive(true);
            }
            else
            {
                listLine[i].SetActive(false);
            }
        }
    }
    void OnEnable()
    {
        // Stage data and the page are rebuilt on every activation, so returning from a level shows
        // the new progress.
        LoadataMap();
        // A missing key falls back to the disable value, so a badge stays hidden until its enable
        // event has been stored.
        notiEquip.SetActive(PlayerPrefs.GetInt("noti" + (int)EventNotify.enableNotiEquip, (int)EventNotify.disableNotiEquip) == (int)EventNotify.enableNotiEquip);
        notiGift.SetActive(PlayerPrefs.GetInt("noti" + (int)EventNotify.enableNotiGift, (int)EventNotify.disableNotiGift) == (int)EventNotify.enableNotiGift);
        notiAchie.SetActive(PlayerPrefs.GetInt("noti" + (int)EventNotify.enableNotiAchie, (int)EventNotify.disableNotiAchie) == (int)EventNotify.enableNotiAchie);
        introUpgradeShop.SetActive(false);
    }

    void OnClickEquip()
    {
        CanvasMenu.Ins.equip.gameObject.SetActive(true);
    }
    void OnClickQuest()
    {
        CanvasMenu.Ins.questUI.gameObject.SetActive(true);
    }
    void Update()
    {
        // Raycasts every UI element under the pointer each frame. With two or more hits where
        // either of the first two is tagged "UI", the swipe from SwipeManager on this object turns
        // the page. A right swipe goes back and a left swipe goes forward, and both paging methods
        // do nothing at the ends.
        PointerEventData pe = new PointerEventData(EventSystem.current);
        pe.position = Input.mousePosition;
        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pe, hits);
        if (hits.Count > 1)
        {
            if (hits[1].gameObject.tag == "UI" || hits[0].gameObject.tag == "UI")
            {
                isSelect = false;
                hits.Clear();
            }
            else
            {
                isSelect = true;
            }
        }
        else
        {
            isSelect = true;
        }
        if (isSelect == false)
        {
            if (GetComponent<SwipeManager>().swipeDirection2 == SwipeState.Right)
            {
                OnClickBtnPrePage();

            }
            else if (GetComponent<SwipeManager>().swipeDirection2 == SwipeState.Left)
            {
                OnClickBtnNextPage();

            }
        }
    }
    void OnClickGift()
    {
        CanvasMenu.Ins.giftUI.gameObject.SetActive(true);
    }
    void OnClickBack()
    {
        CanvasMenu.Ins.home.SetActive(true);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Sets the page and its background without touching the pages' visibility; LoadataMap does
    /// that work right after.
    /// </summary>
    private void GotoStage(int stage)
    {
        // An index at or beyond the child count leaves the state unchanged.
        if (stage < listStage.childCount)
        {
            currStage = stage;
            imgBgSelect.sprite = bgSelect[currStage];
            if (currStage == countStage - 1)
            {
                btnNext.gameObject.SetActive(false);
            }
            else
            {
                btnNext.gameObject.SetActive(true);
            }
            // The previous arrow is always shown here; LoadataMap hides it afterward on the first
            // page.
            btnPre.gameObject.SetActive(true);
        }
    }
    private void OnClickBtnNextPage()
    {

        // This only advances while a later page exists, then runs the same show, fade, path and
        // dot refresh as LoadataMap.
        if (currStage < countStage - 1)
        {
            currStage++;
            imgBgSelect.sprite = bgSelect[currStage];
            for (int i = 0; i < countStage; i++)
            {
                if (i == currStage)
                {
                    listStage.GetChild(i).gameObject.SetActive(true);
                    int count = listStage.GetChild(i).GetComponent<StageInfo>().listLevel.Length;
                    for (int k = 0; k < count; k++)
                    {
                        if (k == count - 1)
                        {
                            listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().alpha = 0;
                            listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(k * 0.02f);
                        }
                        else
                        {
                            listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().alpha = 0;
                            listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(k * 0.02f);
                        }
                    }
                }
                else
                {
                    listStage.GetChild(i).gameObject.SetActive(false);
                }
            }
            ShowLine(currStage);
            // On the last page the next arrow is hidden, and the previous arrow is always shown
            // after a forward move.
            if (currStage >= countStage - 1)
            {
                btnNext.gameObject.SetActive(false);
            }
            btnPre.gameObject.SetActive(true);
            UpdateDot();
        }
    }
    private void OnClickBtnPrePage()
    {
        // Mirror of OnClickBtnNextPage: it only steps back from page 1 or later.
        if (currStage > 0)
        {
            currStage--;
            imgBgSelect.sprite = bgSelect[currStage];
            for (int i = 0; i < countStage; i++)
            {
                if (i == currStage)
                {
                    listStage.GetChild(i).gameObject.SetActive(true);
                    int count = listStage.GetChild(i).GetComponent<StageInfo>().listLevel.Length;
                    for (int k = 0; k < count; k++)
                    {
                        if (k == count - 1)
                        {
                            listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().alpha = 0;
                            listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(k * 0.02f);
                        }
                        else
                        {
                            listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().alpha = 0;
                            listStage.GetChild(i).GetComponent<StageInfo>().listLevel[k].GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(k * 0.02f);
                        }
                    }
                }
                else
                {
                    listStage.GetChild(i).gameObject.SetActive(false);
                }
            }
            ShowLine(currStage);
            // The previous arrow is hidden on page 0, and the next arrow is always shown after a
            // backward move.
            if (currStage == 0)
            {
                btnPre.gameObject.SetActive(false);
            }
            btnNext.gameObject.SetActive(true);
            UpdateDot();
        }
    }
    /// <summary>
    /// Reloads the map data and reports whether the stage after currentPage has status 1 or more.
    /// currentPage must be below the last stage index, or listStage[currentPage + 1] is out of
    /// range.
    /// </summary>
    bool CheckOpenPage(int currentPage)
    {
        MapControl.Ins.LoadDataMap();
        if (MapControl.Ins.dataMap.listStage[currentPage + 1].status >= 1)
            return true;
        return false;

    }
}
