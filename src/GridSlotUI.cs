/*
 * Shows the player's saved items as a paged grid of BagItem slots for whichever of three tabs
 * equipStatic.currTab selects (0 weapons, 1 skins, 2 crystals), and scrolls between pages with
 * DOTween on swipes or buttons. Item data lives in DataItem.json and is mirrored in
 * dataItemUpdate. Most methods reload that file first, so an in-memory change must be saved before
 * the next reload or it is lost. InitListItem filters the file to the current tab and View places
 * those items into slots by flat index. The select, sell and upgrade methods then read each slot's
 * isSet, IsEquip and toggleTick state, while unlocked slot counts per tab come from PlayerPrefs.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using extension;

public class GridSlotUI : MonoBehaviour
{
    /// <summary>
    /// Unlocked slots per tab when PlayerPrefs has no "DataSlot" + tab entry.
    /// </summary>
    public const int countSlotDefault = 15;
    /// <summary>
    /// Pages of the grid. Slot (i, j) has flat index j + i * gridItem.Length, which assumes every
    /// page holds the same number of slots.
    /// </summary>
    public GridSlotUIInfo[] gridSlotItem;
    [HideInInspector]
    public DataItem2 dataItemUpdate;
    /// <summary>
    /// Page width for scrolling: page n sits at local x = -offset * n + posXStart.
    /// </summary>
    public float offset;

    public float posXStart;
    /// <summary>
    /// Duration of a button or swipe page tween; GotoStage uses 0.01 instead.
    /// </summary>
    public float timeScoll;
    /// <summary>
    /// Index of the last page, set in Start from gridSlotItem.Length.
    /// </summary>
    private int numberStage;

    /// <summary>
    /// Cleared when a page tween starts and set again in OnCompleteSwipe, so swipes are ignored
    /// mid-scroll.
    /// </summary>
    private bool canSwipe;
    /// <summary>
    /// Written every frame by Update; swipes are acted on only while it is false.
    /// </summary>
    private bool isSelect;

    /// <summary>
    /// Current page for each tab, indexed by currTab, so each tab keeps its own scroll position.
    /// </summary>
    private int[] currentStage = new int[3];

    /// <summary>
    /// Rebuilt by InitListItem with the current tab's items in file order, and emptied again at the
    /// end of View.
    /// </summary>
    public List<DataItemInfo2> listItemOfPlayer { set; get; }
    private float posY;
    public Ease typeMove;
    /// <summary>
    /// Page indicator objects. ShowDot indexes them up to numberStage, so there must be at least
    /// gridSlotItem.Length entries.
    /// </summary>
    public GameObject[] dotSlot;
    private void OnValidate()
    {
     
    }

    /// <summary>
    /// On first activation Unity runs OnEnable, and so Init, before Start; until Start runs,
    /// numberStage is 0.
    /// </summary>
    void Start()
    {
        numberStage = gridSlotItem.Length-1;
        posY = transform.GetChild(0).transform.localPosition.y;
        canSwipe = true;
        ShowDot();
    }

    private void Update()
    {
        // Raycasts the UI under the mouse each frame to decide whether a swipe may page the grid.
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = Input.mousePosition;
        List<RaycastResult> raycastResult = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, raycastResult);
        // With more than one hit, swiping is enabled only if the top or second hit is tagged "UI".
        // With zero or one hit, isSelect becomes true and swipes are ignored. Example: a
        // "UI"-tagged panel over a background gives two hits with the first tagged, so isSelect is
        // false.
        if (raycastResult.Count > 1)
        {
            if (raycastResult[1].gameObject.tag == "UI" || raycastResult[0].gameObject.tag == "UI")
            {
                isSelect = false;
                raycastResult.Clear();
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
        if (canSwipe)
        {
            if (!isSelect)
            {
                // A right swipe goes to the previous page and a left swipe to the next.
                if (SwipeManager.swipeDirection == SwipeState.Right)
                {
                    OnClickBtnPre();
                }
                else if (SwipeManager.swipeDirection == SwipeState.Left)
                {
                    OnClickBtnNext();
                }
            }
        }
    }
    /// <summary>
    /// Jumps to the current tab's saved page. It reloads the data and runs a 0.01 s tween, so the
    /// move is almost instant but still restores canSwipe through OnCompleteSwipe.
    /// </summary>
    public void GotoStage()
    {
        canSwipe = false;
        ShowDot();

        // Kills any running tween on this transform so two moves never compete over
        // localPosition.x.
        transform.DOKill();
        LoadData();
        // Example: offset 720, posXStart 0 and page 2 give x = -1440. SetUpdate(true) makes the
        // tween ignore Time.timeScale.
        transform.DOLocalMoveX((-offset * currentStage[CanvasMenu.Ins.equip.equipStatic.currTab]) + posXStart, 0.01f).SetEase(typeMove)
            .OnComplete(OnCompleteSwipe).SetUpdate(true);
    }
    void ShowDot()
    {
        // Shows only the dot whose index equals the current tab's page and hides the others.
        for (int i = 0; i < numberStage+1; i++)
        {
            if (i == currentStage[CanvasMenu.Ins.equip.equipStatic.currTab])
            {
                dotSlot[i].SetActive(true);
            }
            else
            {
                dotSlot[i].SetActive(false);
            }
        }
    }
    public void OnClickBtnNext()
    {

        // Stops at the last page. At numberStage nothing happens and canSwipe keeps its value.
        if (currentStage[CanvasMenu.Ins.equip.equipStatic.currTab] < numberStage)
        {
            canSwipe = false;
            currentStage[CanvasMenu.Ins.equip.equipStatic.currTab]++;
            ShowDot();
            transform.DOKill();
            transform.DOLocalMoveX((-offset * currentStage[CanvasMenu.Ins.equip.equipStatic.currTab]) + posXStart, timeScoll).SetEase(typeMove)
                .OnComplete(OnCompleteSwipe).SetUpdate(true);
        }

    }
    public void OnClickBtnPre()
    {
        // Stops at page 0; there nothing happens.
        if (currentStage[CanvasMenu.Ins.equip.equipStatic.currTab] > 0)
        {
            canSwipe = false;
            currentStage[CanvasMenu.Ins.equip.equipStatic.currTab]--;
            ShowDot();
            transform.DOKill();
            LoadData();
            transform.DOLocalMoveX((-offset * currentStage[CanvasMenu.Ins.equip.equipStatic.currTab]) + posXStart, timeScoll).SetEase(typeMove)
                .OnComplete(OnCompleteSwipe).SetUpdate(true);
        }

    }
    void OnCompleteSwipe()
    {
        canSwipe = true;
    }
    /// <summary>
    /// Locks and unlocks slots for the current tab, optionally snaps to its saved page, redraws the
    /// grid, then selects the first slot of the first page. Call it after currTab changes so locks,
    /// page and items match the tab.
    /// </summary>
    public void Init(bool isReview = true)
    {
      
        LoadDataSlot();
        if (isReview)
        {
            GotoStage();
        }

        LoadData();
        View();
        // Selects the first slot even when View left it empty.
        gridSlotItem[0].gridItem[0].OnClickBtn();


    }

    private void OnEnable()
    {
        // Runs a full Init with snapping every time the object is enabled.
        Init();
    }
    /// <summary>
    /// Reads the file, removes the first entry matching both id and id2, credits its sell price at
    /// its stored level, and saves at once. Later entries with the same ids stay.
    /// </summary>
    public void RemoveMulti(int id, int id2, TypeItemDetail typeItemDetail)
    {
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItemUpdate);
        for (int i = 0; i < dataItemUpdate.listData.Count; i++)
        {
            if (dataItemUpdate.listData[i].id == id && dataItemUpdate.listData[i].id2 == id2)
            {
                print("remove " + id + "_" + id2);
                CanvasMenu.Ins.SaveDataCoin(DataControl.Ins.GetSellItem(id2, typeItemDetail,dataItemUpdate.listData[i].level) , true);
                dataItemUpdate.listData.RemoveAt(i);
                break;
            }
        }
        Utils.SaveData<DataItem2>("DataItem.json", dataItemUpdate);


    }
    /// <summary>
    /// After a removal, selects the slot just before (index, index2): the previous slot on the same
    /// page, or slot 11 of the previous page when index2 is 0. Example: (1, 0) selects (0, 11). (0,
    /// 0) has no earlier slot, so the selection image and equip button are turned off instead.
    /// </summary>
    public void RefreshAffterRemove(int index, int index2)
    {
        View();
        if (index > 0)
        {
            if (index2 > 0)
                index2--;
            else
            {
                index2 = 11;
                index--;

            }
            gridSlotItem[index].gridItem[index2].OnClickBtn();
            return;
        }
        else
        {
            if (index2 > 0)
            {
                index2--;
                gridSlotItem[index].gridItem[index2].OnClickBtn();
                return;
            }
            else
            {
                CanvasMenu.Ins.equip.equipStatic.imgSelect.SetActive(false);
                CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = false;
            }
        }

    }
    /// <summary>
    /// Loads DataItem.json into dataItemUpdate, replacing any unsaved changes.
    /// </summary>
    public void LoadDataItem()
    {
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItemUpdate);

    }
    public void SaveDataItem()
    {
        Utils.SaveData<DataItem2>("DataItem.json", dataItemUpdate);
    }
    /// <summary>
    /// Removes the first entry matching id and id2 from dataItemUpdate and credits its sell price,
    /// but does not save. The caller must call SaveDataItem afterwards, as SellSelect and
    /// SellItemUI do.
    /// </summary>
    public void RemoveItem(int id, TypeItemDetail typeItemDetail, int id2, int index, int index2)
    {


        int count = dataItemUpdate.listData.Count;
        // The count is taken before the loop; the break right after RemoveAt keeps the loop from
        // reading past the shortened list.
        for (int z = 0; z < count; z++)
        {
            if (dataItemUpdate.listData[z].id == id && dataItemUpdate.listData[z].id2 == id2)
            {
                print("Remove ");
                CanvasMenu.Ins.SaveDataCoin(DataControl.Ins.GetSellItem(id2, typeItemDetail, dataItemUpdate.listData[z].level),true);
                dataItemUpdate.listData.RemoveAt(z);
                break;
            }
        }

    }
    /// <summary>
    /// True when at least one filled, unequipped slot holds an item of the current tab's types: any
    /// of the five weapon types on tab 0, Skin on 1, Crytal on 2.
    /// </summary>
    public bool CanSelect()
    {
        int c = 0;
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                if (gridSlotItem[i].gridItem[j].isSet)
                {
                    if (!gridSlotItem[i].gridItem[j].IsEquip())
                    {
                        if (CanvasMenu.Ins.equip.equipStatic.currTab == 0)
                        {
                            if (gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponBow || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponDagger
                                          || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponHammer || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponSpear
                                          || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponSword)
                            {
                                c++;
                            }
                        }
                        else if (CanvasMenu.Ins.equip.equipStatic.currTab == 1)
                        {
                            if (gridSlotItem[i].gridItem[j].typeItem == TypeItem.Skin)
                            {
                                c++;
                            }
                        }
                        else if (CanvasMenu.Ins.equip.equipStatic.currTab == 2)
                        {
                            if (gridSlotItem[i].gridItem[j].typeItem == TypeItem.Crytal)
                            {
                                c++;
                            }
                        }
                    }
                }
            }
        }
        return c == 0 ? false : true;
    }
    /// <summary>
    /// Same walk as CanSelect but also requires the slot's toggle to be ticked, so it tells whether
    /// a multi-sale has anything to sell.
    /// </summary>
    public bool CanSell()
    {
        int c = 0;
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                if (gridSlotItem[i].gridItem[j].isSet)
                {
                    if (!gridSlotItem[i].gridItem[j].IsEquip())
                    {
                        if (CanvasMenu.Ins.equip.equipStatic.currTab == 0)
                        {
                            if (gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponBow || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponDagger
                                           || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponHammer || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponSpear
                                           || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponSword)
                            {
                                if (gridSlotItem[i].gridItem[j].toggleTick.isOn)
                                {
                                    c++;
                                }
                            }
                        }
                        else if (CanvasMenu.Ins.equip.equipStatic.currTab == 1)
                        {
                            if (gridSlotItem[i].gridItem[j].typeItem == TypeItem.Skin)
                            {
                                if (gridSlotItem[i].gridItem[j].toggleTick.isOn)
                                {
                                    c++;
                                }
                            }
                        }
                        else if (CanvasMenu.Ins.equip.equipStatic.currTab == 2)
                        {
                            if (gridSlotItem[i].gridItem[j].typeItem == TypeItem.Crytal)
                            {
                                if (gridSlotItem[i].gridItem[j].toggleTick.isOn)
                                {
                                    c++;
                                }
                            }
                        }
                    }
                }
            }
        }
        return c == 0 ? false : true;
    }
    /// <summary>
    /// Sums the sell prices of every filled, unequipped, ticked slot on any tab, pricing each at
    /// the level stored in the reloaded file. Example: ticked items priced 50 and 120 give 170. A
    /// ticked slot with no matching entry adds nothing.
    /// </summary>
    public long  CountCoinSell()
    {

        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItemUpdate);
        long coin = 0;
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                if (gridSlotItem[i].gridItem[j].isSet)
                {
                    if (!gridSlotItem[i].gridItem[j].IsEquip())
                    {
                        if (gridSlotItem[i].gridItem[j].toggleTick.isOn)
                        {
                            for (int z = 0; z < dataItemUpdate.listData.Count; z++)
                            {
                                if (dataItemUpdate.listData[z].id == gridSlotItem[i].gridItem[j].id && dataItemUpdate.listData[z].id2 == gridSlotItem[i].gridItem[j].id2)
                                {
                                    coin += DataControl.Ins.GetSellItem(gridSlotItem[i].gridItem[j].id2, gridSlotItem[i].gridItem[j].typeItemDetail, dataItemUpdate.listData[z].level);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        return coin;
    }
    /// <summary>
    /// Sells every filled, unequipped, ticked slot. Each is unticked, its toggle is hidden and its
    /// entry is removed from dataItemUpdate with coins credited; the file is then saved once and
    /// the grid and equip screen are redrawn.
    /// </summary>
    public void SellSelect()
    {
        int c = 0;
        int id = 0;
        int id2 = 0;
        // Reloads first so the removals work on the saved list rather than on older memory.
        LoadDataItem();
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                // Logs the ids of each equipped slot; equipped slots are never sold below.
                if (gridSlotItem[i].gridItem[j].IsEquip())
                {

                    id = gridSlotItem[i].gridItem[j].id;
                    id2 = gridSlotItem[i].gridItem[j].id2;
                    print(gridSlotItem[i].gridItem[j].id + " _ " + gridSlotItem[i].gridItem[j].id2);

                }
                if (gridSlotItem[i].gridItem[j].isSet)
                {
                    if (!gridSlotItem[i].gridItem[j].IsEquip())
                    {
                        // Filled, unequipped slots keep their toggle visible unless sold; equipped
                        // and empty slots hide it.
                        gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(true);
                        if (gridSlotItem[i].gridItem[j].toggleTick.isOn)
                        {
                            gridSlotItem[i].gridItem[j].toggleTick.isOn = false;
                            gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                            c++;
                            RemoveItem(gridSlotItem[i].gridItem[j].id, gridSlotItem[i].gridItem[j].typeItemDetail, gridSlotItem[i].gridItem[j].id2, gridSlotItem[i].gridItem[j].index, gridSlotItem[i].gridItem[j].index2);


                        }
                    }
                    else
                    {
                        gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                    }

                }
                else
                {
                    gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                }
            }
        }

        // A single save after the loop stores all removals, and View then rebuilds the slots from
        // the saved file.
        SaveDataItem();
        print(c);
        View();
        CanvasMenu.Ins.equip.equipStatic.LoadData();
    }

    /// <summary>
    /// Hides and unticks every toggle; both branches do the same.
    /// </summary>
    public void UnSelectAll()
    {
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                if (gridSlotItem[i].gridItem[j].isSet)
                {
                    gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                    gridSlotItem[i].gridItem[j].toggleTick.isOn = false;
                }
                else
                {
                    gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                    gridSlotItem[i].gridItem[j].toggleTick.isOn = false;
                }
            }
        }
    }
    /// <summary>
    /// Enters manual selection: shows unticked toggles on filled, unequipped slots and hides the
    /// rest.
    /// </summary>
    public void CustomSelect()
    {
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                if (gridSlotItem[i].gridItem[j].isSet)
                {
                    if (!gridSlotItem[i].gridItem[j].IsEquip())
                    {
                        gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(true);
                        gridSlotItem[i].gridItem[j].toggleTick.isOn = false;
                    }
                    else
                    {
                        gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                        gridSlotItem[i].gridItem[j].toggleTick.isOn = false;
                    }
                }
                else
                {
                    gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                    gridSlotItem[i].gridItem[j].toggleTick.isOn = false;
                }
            }
        }
    }
    /// <summary>
    /// Ticks every filled, unequipped slot of the current tab's types. Equipped and empty slots are
    /// hidden and unticked, and filled slots of other types keep their toggle state.
    /// </summary>
    public void SelectAll()
    {
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                if (gridSlotItem[i].gridItem[j].isSet)
                {
                    if (!gridSlotItem[i].gridItem[j].IsEquip())
                    {
                        if (CanvasMenu.Ins.equip.equipStatic.currTab == 0)
                        {
                            if (gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponBow || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponDagger
                                          || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponHammer || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponSpear
                                          || gridSlotItem[i].gridItem[j].typeItem == TypeItem.WeaponSword)
                            {
                                gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(true);
                                gridSlotItem[i].gridItem[j].toggleTick.isOn = true;
                            }
                        }
                        else if (CanvasMenu.Ins.equip.equipStatic.currTab == 1)
                        {
                            if (gridSlotItem[i].gridItem[j].typeItem == TypeItem.Skin)
                            {
                                gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(true);
                                gridSlotItem[i].gridItem[j].toggleTick.isOn = true;
                            }
                        }
                        else if (CanvasMenu.Ins.equip.equipStatic.currTab == 2)
                        {
                            if (gridSlotItem[i].gridItem[j].typeItem == TypeItem.Crytal)
                            {
                                gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(true);
                                gridSlotItem[i].gridItem[j].toggleTick.isOn = true;
                            }
                        }
                    }
                    else
                    {
                        gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                        gridSlotItem[i].gridItem[j].toggleTick.isOn = false;
                    }
                }
                else
                {
                    gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                    gridSlotItem[i].gridItem[j].toggleTick.isOn = false;
                }
            }
        }
    }
    /// <summary>
    /// Adds the item only when the three tabs together have a free slot; otherwise it is dropped
    /// without notice.
    /// </summary>
    public void AddItem(DataItemInfo2 dataItemInfo2)
    {
       
        // FindEmtySlot reloads dataItemUpdate and rebuilds listItemOfPlayer, so both are fresh
        // when the item is appended to them.
        if (FindEmtySlot()>0)
        {
            listItemOfPlayer.Add(dataItemInfo2);
            dataItemUpdate.listData.Add(dataItemInfo2);
            Utils.SaveData<DataItem2>("DataItem.json", dataItemUpdate);
            View();
        }
       
    }
    /// <summary>
    /// Raises the level of the first entry matching id and id2 by one if it is below the length of
    /// its upgrade table's ratioDamage, then saves and redraws. Example: with 10 ratios, level 9
    /// becomes 10; at 10 the level stays and the upgrade button is disabled.
    /// </summary>
    public void UpdateDataItem(int id, int id2)
    {
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItemUpdate);
        for (int i = 0; i < dataItemUpdate.listData.Count; i++)
        {
            if (dataItemUpdate.listData[i].id == id && dataItemUpdate.listData[i].id2 == id2)
            {
                // Crystals use otherUpgrade; every other type uses weaponUpgrade.
                if (dataItemUpdate.listData[i].level < (dataItemUpdate.listData[i].typeItem == TypeItem.Crytal ? DataControl.Ins.dataItemUpgrade.otherUpgrade : DataControl.Ins.dataItemUpgrade.weaponUpgrade).ratioDamage.Length)
                {
                    CanvasMenu.Ins.equip.equipStatic.equipUpgrade.btnUprade.interactable = true;
                    dataItemUpdate.listData[i].level++;
                    break;
                }
                else
                    CanvasMenu.Ins.equip.equipStatic.equipUpgrade.btnUprade.interactable = false;
            }
        }
        Utils.SaveData<DataItem2>("DataItem.json", dataItemUpdate);
        View();
    }
    /// <summary>
    /// Returns the first slot holding both ids, or null. If either id is 0, nothing matches.
    /// </summary>
    public BagItem FindItem(int id, int id2)
    {
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                if (gridSlotItem[i].gridItem[j].id == id && gridSlotItem[i].gridItem[j].id2 == id2 && id != 0 && id2 != 0)
                {
                    return gridSlotItem[i].gridItem[j];
                }
            }
        }
        return null;

    }
    public void SaveData()
    {
        Utils.SaveData<DataItem2>("DataItem.json", dataItemUpdate);
    }
    /// <summary>
    /// Same as LoadDataItem, just as SaveData above is the same as SaveDataItem.
    /// </summary>
    public void LoadData()
    {
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItemUpdate);
    }
    /// <summary>
    /// Free slots = unlocked slots of all three tabs minus the items of all three. Also rebuilds
    /// listItemOfPlayer for the current tab.
    /// </summary>
    public int FindEmtySlot()
    {
       
        // InitListItem reloads DataItem.json, so the count below uses the saved item list.
        InitListItem();
        int count = CountSlotUnlock(0) + CountSlotUnlock(1) + CountSlotUnlock(2) - dataItemUpdate.listData.Count;
        print("slot empty " + count);
        return count;
    }
    /// <summary>
    /// Free slots of the tab that holds this type (weapons and normal items 0, skins 1, crystals
    /// 2): its unlocked slots minus its items.
    /// </summary>
    public int FindEmtySlot(TypeItem typeItem)
    {
        int TabOf(TypeItem type) => type > TypeItem.Crytal ? 0 : (int)type;
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItemUpdate);
        // Example: tab 1 with 15 unlocked slots and 12 skins in the file gives 3; items of other
        // tabs do not count.
        return CountSlotUnlock(TabOf(typeItem)) - dataItemUpdate.listData.FindAll(x => TabOf(x.typeItem) == TabOf(typeItem)).Count;
    }
    /// <summary>
    /// Walks the grid once per tab filter and empties every slot on each pass. It counts entries of
    /// listItemOfPlayer at in-grid positions whose item exists in DataControl and whose type fits
    /// that pass.
    /// </summary>
    int CountSlotSet()
    {
        int count = 0;
        for (int z = 0; z < 3; z++)
        {
            for (int i = 0; i < gridSlotItem.Length; i++)
            {
                for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
                {
                    gridSlotItem[i].gridItem[j].SetEmty();

                    int y = j + i * gridSlotItem[i].gridItem.Length;
                    if (y < listItemOfPlayer.Count)
                    {
                        DataItemInfo2 _itemInfo = listItemOfPlayer[y];
                     
                        ItemInfo item = DataControl.Ins.dataItem.FindItem(_itemInfo.id2, _itemInfo.typeItem, _itemInfo.typeItemDetail);
                        if (item != null)
                        {
                            if (z == 0)
                            {
                                if (_itemInfo.typeItem == TypeItem.WeaponDagger || _itemInfo.typeItem == TypeItem.WeaponBow || _itemInfo.typeItem == TypeItem.WeaponHammer
                                              || _itemInfo.typeItem == TypeItem.WeaponSpear || _itemInfo.typeItem == TypeItem.WeaponSword)
                                {
                                    count++;
                                }
                            }
                            else if (z == 1)
                            {
                                if (_itemInfo.typeItem == TypeItem.Skin)
                                {
                                    count++;
                                }
                            }
                            else if (z == 2)
                            {
                                if (_itemInfo.typeItem == TypeItem.Crytal)
                                {
                                    count++;
                                }
                            }
                        }
                    }
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Returns how many grid slots fall below the tab's unlocked count, which is that count capped
    /// at the grid's size. Example: three pages of 12 slots and a stored value of 15 give 15; a
    /// value of 50 gives 36; 0 or less gives 0.
    /// </summary>
    int CountSlotUnlock(int tab)
    {
        int val = 0;
        int count = 0;
        val = PlayerPrefs.GetInt("DataSlot" + tab, countSlotDefault);
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                int y = j + i * gridSlotItem[i].gridItem.Length;
                if (y<=(val-1))
                {
                    count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Unlocks slots whose flat index is below the current tab's unlocked count and locks the rest,
    /// using the same rule as CountSlotUnlock.
    /// </summary>
    public void LoadDataSlot()
    {
        int val = 0;
        val = PlayerPrefs.GetInt("DataSlot" + CanvasMenu.Ins.equip.equipStatic.currTab, countSlotDefault);
        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                int y = j + i * gridSlotItem[i].gridItem.Length;
                if (y <= (val-1) )
                {
                    gridSlotItem[i].gridItem[j].UnLock();

                }
                else
                {
                    gridSlotItem[i].gridItem[j].Lock();
                }

            }
        }
    }
    /// <summary>
    /// Fills listItemOfPlayer with the current tab's entries from a fresh load of DataItem.json, in
    /// file order, so an item's slot is its position among its tab's entries. An existing list is
    /// reused.
    /// </summary>
    public void InitListItem()
    {
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItemUpdate);
        if (listItemOfPlayer == null)
            listItemOfPlayer = new List<DataItemInfo2>();
        else
            listItemOfPlayer.Clear();
        for (int z = 0; z < dataItemUpdate.listData.Count; z++)
        {
            if (CanvasMenu.Ins.equip.equipStatic.currTab == 0)
            {
                if (dataItemUpdate.listData[z].typeItem == TypeItem.WeaponBow || dataItemUpdate.listData[z].typeItem == TypeItem.WeaponDagger
                       || dataItemUpdate.listData[z].typeItem == TypeItem.WeaponHammer || dataItemUpdate.listData[z].typeItem == TypeItem.WeaponSpear
                       || dataItemUpdate.listData[z].typeItem == TypeItem.WeaponSword)
                {
                    listItemOfPlayer.Add(dataItemUpdate.listData[z]);
                }
            }
            else if (CanvasMenu.Ins.equip.equipStatic.currTab == 1)
            {
                if (dataItemUpdate.listData[z].typeItem == TypeItem.Skin)
                {
                    listItemOfPlayer.Add(dataItemUpdate.listData[z]);
                }
            }
            else if (CanvasMenu.Ins.equip.equipStatic.currTab == 2)
            {
                if (dataItemUpdate.listData[z].typeItem == TypeItem.Crytal)
                {
                    listItemOfPlayer.Add(dataItemUpdate.listData[z]);
                }
            }
        }
        // Items past the tab's unlocked slots stay in the file, unshown.
        int val = CountSlotUnlock(CanvasMenu.Ins.equip.equipStatic.currTab);
        if (listItemOfPlayer.Count > val)
            listItemOfPlayer.RemoveRange(val, listItemOfPlayer.Count - val);
    }
    /// <summary>
    /// Redraws the current tab. Every slot is emptied and its toggle hidden, then the item at the
    /// same flat index in listItemOfPlayer is placed in it if DataControl knows it. An entry with
    /// no ItemInfo leaves its slot empty with isSet false, and later items do not move up to fill
    /// it.
    /// </summary>
    public void View()
    {
        int c = 0;
        int tabCurent = CanvasMenu.Ins.equip.equipStatic.currTab;
        InitListItem();
        // With no items, equip and upgrade are disabled and the tab's equip image is hidden.
        if (listItemOfPlayer.Count == 0)
        {
            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = false;
            CanvasMenu.Ins.equip.equipStatic.btnUpgrade.interactable = false;
            CanvasMenu.Ins.equip.equipStatic.imgEquip[CanvasMenu.Ins.equip.equipStatic.currTab].SetActive(false);
        }
        else
        {
            CanvasMenu.Ins.equip.equipStatic.btnEquip.interactable = true;
            CanvasMenu.Ins.equip.equipStatic.btnUpgrade.interactable = true;
        }


        for (int i = 0; i < gridSlotItem.Length; i++)
        {
            for (int j = 0; j < gridSlotItem[i].gridItem.Length; j++)
            {
                gridSlotItem[i].gridItem[j].toggleTick.gameObject.SetActive(false);
                //tacked off select all
                gridSlotItem[i].gridItem[j].SetEmty();

                int y = j + i * gridSlotItem[i].gridItem.Length;
                if (y < listItemOfPlayer.Count)
                {
                    gridSlotItem[i].gridItem[j].isSet = false;
                    DataItemInfo2 _itemInfo = listItemOfPlayer[y];
                    ItemInfo item = DataControl.Ins.dataItem.FindItem(_itemInfo.id2, _itemInfo.typeItem, _itemInfo.typeItemDetail);
                    if (item != null)
                    {
                        if (tabCurent == 0)
                        {
                            if (_itemInfo.typeItem == TypeItem.WeaponDagger || _itemInfo.typeItem == TypeItem.WeaponBow || _itemInfo.typeItem == TypeItem.WeaponHammer
                                 || _itemInfo.typeItem == TypeItem.WeaponSpear || _itemInfo.typeItem == TypeItem.WeaponSword)
                            {
                                c++;
                                // Page i and slot j are passed with the item so the slot knows its
                                // own grid position.
                                gridSlotItem[i].gridItem[j].Init(_itemInfo.id, _itemInfo.id2, item.typeItem, item, item.nameItem, _itemInfo.level, i, j);
                                gridSlotItem[i].gridItem[j].isSet = true;
                                // This continue only skips to the next slot; the tab 1 and 2
                                // branches reach the same point without it.
                                continue;
                            }
                        }
                        else if (tabCurent == 1)
                        {
                            if (_itemInfo.typeItem == TypeItem.Skin)
                            {
                                c++;
                                gridSlotItem[i].gridItem[j].Init(_itemInfo.id, _itemInfo.id2, item.typeItem, item, item.nameItem, _itemInfo.level, i, j);
                                gridSlotItem[i].gridItem[j].isSet = true;
                            }
                        }
                        else if (tabCurent == 2)
                        {
                            if (_itemInfo.typeItem == TypeItem.Crytal)
                            {
                                c++;
                                gridSlotItem[i].gridItem[j].Init(_itemInfo.id, _itemInfo.id2, item.typeItem, item, item.nameItem, _itemInfo.level, i, j);
                                gridSlotItem[i].gridItem[j].isSet = true;
                            }
                        }

                    }
                }

            }
          
        }
        // c counts the filled slots; with none, the selection highlight is hidden.
        if (c == 0)
        {
            CanvasMenu.Ins.equip.equipStatic.imgSelect.gameObject.SetActive(false);
        }
        // The list is emptied after drawing, so code that needs listItemOfPlayer later must
        // rebuild it through InitListItem or FindEmtySlot.
        listItemOfPlayer.Clear();
}

}
