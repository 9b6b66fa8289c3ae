/*
 * Runs the screen shown before play. On enable it joins the popup stack, picks the reward or wave
 * panel from MapControl's mode, and slides the background in. It then fills hero stats, rewards,
 * chosen skills and equipped slots from MapControl, DataControl, PlayerPrefs and saved JSON. Its
 * buttons open the shop or equipment screen, close it, or start play. For the campaign, play first
 * checks the slot count and may go through DialogSlot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using extension;

public class MissionTargetUI : MonoBehaviour
{

    public Text txtRewardCoin;
    public Text txtRewardGem;

    public Button[] btnChangeEquip;
    public Button[] btnChangeSkill;
    public Button btnPlay;
    public Button btnCancel;
    public Button btnChangeHero;

    public Text txtNameHero;
    public Text txtDamage;
    public Text txtHp;
    public Text txtCrit;
    public Text txtRate;
    public Text txtLevel;


    public EquipPlayerInfo[] listPlayer;
    public List<MissionSkillUI> listSkill;
    public SlotInfo[] slotInfo;

    public Text txtTitle;
    public Text txtWave;

    public Sprite[] iconItem;
    public Transform parentBG;

    void Start()
    {


        btnChangeHero.onClick.AddListener(()=>{btnChangeHero.AnimateBtn(OnClickChangeHero);});
        btnPlay.onClick.AddListener(()=>{btnPlay.AnimateBtn(OnClickPlay);});
        btnCancel.onClick.AddListener(()=>{btnCancel.AnimateBtn(OnClickCancel);});
        for (int i = 0; i < btnChangeEquip.Length; i++)
        {
            // A C# for loop shares one i across all iterations. Without this copy, every listener
            // would read the final value, btnChangeEquip.Length, and index past the array.
            int temp = i;
            btnChangeEquip[temp].onClick.AddListener(()=>{btnChangeEquip[temp].AnimateBtn(OnClickBtnChangeEquip);});
        }
        for (int i = 0; i < btnChangeSkill.Length; i++)
        {
            int temp = i;
            btnChangeSkill[temp].onClick.AddListener(() => { btnChangeSkill[temp].AnimateBtn(OnClickChangeSkill); });
        }

    }


    void OnClickChangeHero()
    {
        CanvasMenu.Ins.shopUI.gameObject.SetActive(true);
        CanvasMenu.Ins.shopUI.OnClickTab(0,true);
    }
    void OnEnable()
    {
        // OnClickCancel uses the same null guard, so the push and its pop happen under the same
        // condition.
        if(CanvasMenu.Ins != null && CanvasMenu.Ins.listPopup != null){
            CanvasMenu.Ins.listPopup.Push(this.gameObject);
        }
        
        if(MapControl.Ins.modeGame == ModeGame.Campaign ){
            txtRewardCoin.transform.parent.gameObject.SetActive(true);
            txtWave.transform.parent.gameObject.SetActive(false);
            txtLevel.gameObject.SetActive(true);
        }else{
            txtLevel.gameObject.SetActive(false);
            txtRewardCoin.transform.parent.gameObject.SetActive(false);
            // A stored LastWave of 1, or no stored value at all, reads "No Record"; a value of 7
            // reads "Wave 7".
            txtWave.text = PlayerPrefs.GetInt("LastWave",1)==1?"No Record":"Wave "+PlayerPrefs.GetInt("LastWave",1);
            txtWave.transform.parent.gameObject.SetActive(true);
        }
        
        // The background is moved 841 to the right and then, after 0.2 s, tweened 841 back
        // relatively, so it slides into the position it started from.
        parentBG.transform.localPosition = new Vector3(parentBG.transform.localPosition.x+841,parentBG.transform.localPosition.y,0);
        parentBG.DOLocalMoveX(-841,0.2f).SetEase(Ease.Linear).SetRelative().SetDelay(0.2f);
        LoadDataHero();
        LoadDataReward();
        LoadDataSkill();
        LoadDataEquipted();

    }
    /// <summary>
    /// The text is one-based, so level 0 of stage 2 reads "Level 1 - Stage 3". Once the level's
    /// isReward is set, both rewards show 0. Any error, such as an index outside the map data, is
    /// caught, and the level text already written stays.
    /// </summary>
    public void LoadDataReward(){
        try{
            txtLevel.text = "Level "+ (MapControl.Ins.level + 1) + " - Stage "+  (MapControl.Ins.stage + 1); 
            if(!MapControl.Ins.dataMap.listStage[MapControl.Ins.stage].listLevel[MapControl.Ins.level].isReward){
            txtRewardCoin.text = $"{string.Empty}{MapControl.Ins.dataMap.listStage[MapControl.Ins.stage].listLevel[MapControl.Ins.level].coin}";
            txtRewardGem.text = $"{string.Empty}{MapControl.Ins.dataMap.listStage[MapControl.Ins.stage].listLevel[MapControl.Ins.level].gem}";
        } else
        {
           txtRewardCoin.text = $"0";
            txtRewardGem.text = $"0"; 
        }
        }catch{
            
        }

    }
    /// <summary>
    /// Empties every skill slot, then fills them in order with each skill whose PlayerPrefs key
    /// "Skill{n}use" is 2, where n is its index plus one. A missing key reads 0. Chosen skills
    /// beyond the slot count find no free slot and are not shown.
    /// </summary>
    public void LoadDataSkill()
    {
        for (int i = 0; i < listSkill.Count; i++)
        {
            listSkill[i].SetEmpty();
        }
        for (int i = 0; i < DataControl.Ins.dataItem.listSkillItem.Length; i++)
        {
            if (PlayerPrefs.GetInt("Skill" + (i+1)+ "use") == 2)
            {
                for (int j = 0; j < listSkill.Count; j++)
                {
                    if (!listSkill[j].isSet)
                    {
                        listSkill[j].SetData(DataControl.Ins.dataItem.listSkillItem[i].nameItem, DataControl.Ins.dataItem.listSkillItem[i].icon);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Reads DataItem.json and the hero's own data file, writing the latter into the heroInfo2
    /// field of the HeroInfo from DataControl. Each slot is resolved in two steps: its id to a
    /// saved item, then that item's id2 and types to the item definition that holds the icon and
    /// skin.
    /// </summary>
    public void LoadDataEquipted()
    {
        DataItem2 dataItem2 = null;
        Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItem2);
        HeroInfo heroInfo = DataControl.Ins.dataHero.FindHero(MapControl.Ins.heroType);
        Utils.LoadGameData<HeroInfo2>(heroInfo.fileDataHero, ref heroInfo.heroInfo2);
        for (int i = 0, length = heroInfo.heroInfo2.slotItems.Length; i < length; i++)
        {
            if (heroInfo.heroInfo2.slotItems[i].isSet)
            {
                try
                {
                    DataItemInfo2 dataItemInfo = dataItem2.FindItem(heroInfo.heroInfo2.slotItems[i].id);                    
                    if (dataItemInfo != null)
                    {
                        ItemInfo itemInfo = DataControl.Ins.dataItem.FindItem(dataItemInfo.id2, dataItemInfo.typeItem, dataItemInfo.typeItemDetail);
                        if (itemInfo != null)
                        {

                            slotInfo[i].SetIconBG(itemInfo.typeItemDetail, iconItem, dataItemInfo.level);
                            slotInfo[i].Init(itemInfo.icon, dataItemInfo.id, dataItemInfo.id2,iconItem);
                            // Only slot 0, when it holds a legendary item that is neither crystal
                            // nor skin, changes the skin on the equip screen and on this screen's
                            // hero. The hero is chosen by its enum value minus one.
                            if (i == 0 && itemInfo.typeItem != TypeItem.Crytal && itemInfo.typeItem != TypeItem.Skin && itemInfo.typeItemDetail == TypeItemDetail.Legendary)
                            {
                                CanvasMenu.Ins.equip.ChangeSkin((int)itemInfo.skin);    
                                listPlayer[(int)heroInfo.heroType-1].ChangeSkill((int)itemInfo.skin);
                            }
                        }
                    }
                    else
                    {
                        // When no saved item matches the id, the slot is locked with the first
                        // icon. When a definition is missing, the slot is left as it was.
                        slotInfo[i].Lock(iconItem[0]);
                    }
                }
                catch
                {
                }
            }
            else
            {
                // An empty slot is shown locked with the same first icon.
                slotInfo[i].Lock(iconItem[0]);
            }
        }
        dataItem2 = null;
        heroInfo = null;
    }
    /// <summary>
    /// Highlights the matching hero and slides its animation in from 415 to the left. It then
    /// writes the stats as the base values for the hero's level plus the equipment bonuses.
    /// </summary>
    public void LoadDataHero()
    {
        HeroInfo heroPlay = DataControl.Ins.dataHero.FindHero(MapControl.Ins.heroType);

        for (int i = 0; i < listPlayer.Length; i++)
        {
            if (MapControl.Ins.heroType == listPlayer[i].heroType)
            {
                listPlayer[i].Select(true);
                listPlayer[i].ani.transform.localPosition = new Vector3(listPlayer[i].ani.transform.localPosition.x-415,listPlayer[i].ani.transform.localPosition.y,0);
                listPlayer[i].ani.transform.DOLocalMoveX(415,0.2f).SetEase(Ease.Linear).SetRelative();
            }
            else
            {
                listPlayer[i].Select(false);
            }
        }
        txtNameHero.text = heroPlay.nameHero;
        // The bonuses of the items the hero has equipped (the bag's cells show the open tab).
        float[] equip = DataControl.Ins.GetEquipUpgrade(heroPlay.heroInfo2);
        float damageUpEquip = equip[0];
        float hpUpEquip = equip[1];
        float hitUpEquip = equip[2];
        float rateUpEquip = equip[3];
        // Damage and Hp are rounded to whole numbers and wrapped in rich-text color tags.
        txtDamage.text = "Damage : " + "<color=#DE0307FF>" + (GameManager.GetDamage(heroPlay.heroInfo2.currentLevel, heroPlay.attackStart) + damageUpEquip).ToString("f0") + "</color>";
        txtHp.text = "Hp : " + "<color=#DE0307FF>" + (GameManager.GetHp(heroPlay.heroInfo2.currentLevel,heroPlay.hpStart) + hpUpEquip).ToString("f0") + "</color>";
        // Crit and Rate are capped at 100 and shown to one decimal: a base of 95 plus a bonus of 8
        // gives 103, which is shown as "100.0%".
        txtCrit.text = "Crit : " + "<color=#00FF34FF>" + Mathf.Min((GameManager.GetCritHit(heroPlay.heroInfo2.currentLevel, heroPlay.critHitStart) + hitUpEquip),100).ToString("f1")+"%" + "</color>";
        txtRate.text = "Rate : " + "<color=#00FF34FF>" + Mathf.Min((GameManager.GetCritRate(heroPlay.heroInfo2.currentLevel, heroPlay.critRateStart) + rateUpEquip), 100).ToString("f1")+"%"  + "</color>";
    }

    void OnClickChangeSkill()
    {
        CanvasMenu.Ins.shopUI.gameObject.SetActive(true);
        CanvasMenu.Ins.shopUI.OnClickTab(4,true);
    }

    void OnClickCancel()
    {
        if(CanvasMenu.Ins != null && CanvasMenu.Ins.listPopup != null){
            CanvasMenu.Ins.listPopup.Pop();
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Survival mode loads scene 1 at once, without checking slots or calling SetMapCurrent.
    /// </summary>
    void OnClickPlay()
    {
        if(MapControl.Ins.modeGame == ModeGame.Servival)
        {
            MapControl.Ins.modeGame = ModeGame.Servival;
            CanvasMenu.Ins.exit.SetActive(false);
            CanvasMenu.Ins.loading.SetActive(true);
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);
            this.gameObject.SetActive(false);
            return;
        }
        // The 5 stays if FindEmtySlot throws, so a failed lookup goes straight on to loading the
        // map.
        MapControl.Ins.countSlot = 5;
        try
        {
            MapControl.Ins.countSlot = CanvasMenu.Ins.equip.equipStatic.gridSlotUI.FindEmtySlot();
        }
        catch
        {

        }
        // Below 4, DialogSlot asks first, with isPlay set so that its No answer still loads the
        // map; this screen stays open in the meantime.
        if (MapControl.Ins.countSlot < 4)
        {
            CanvasMenu.Ins.dialogSlot.isPlay = true;
            CanvasMenu.Ins.dialogSlot.gameObject.SetActive(true);
        }
        else
        {
            MapControl.Ins.SetMapCurrent(MapControl.Ins.stage, MapControl.Ins.level);
            CanvasMenu.Ins.exit.SetActive(false);
            CanvasMenu.Ins.loading.SetActive(true);
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);
            this.gameObject.SetActive(false);
        }
    }
    void OnClickBtnChangeEquip()
    {
        CanvasMenu.Ins.equip.gameObject.SetActive(true);
    }
}
