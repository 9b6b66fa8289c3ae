/*
 * Persists campaign progress in a saved DataListMap and keeps the chosen stage, level, hero and
 * mode in one instance that survives scene loads and is reached through Ins. On first launch Awake
 * merges stages from the bundled Data resource into the save, so existing saves gain stages added
 * to the resource. SetMapCurrent, LoadDataMap and SaveDataMap reload the save into dataMap before
 * using it. GetMapCurrent and GetGem read dataMap as it was last loaded, so one of the loading
 * methods must run first.
 */
using UnityEngine;
using Facebook.Unity;
using extension;

public class MapControl : MonoBehaviour
{
    public static MapControl Ins;
    public int countSlot { get; set; }
    public HeroType heroType;

    public int level { get; set; }
    public int stage { get; set; }
    public bool isNextMap { get; set; }

    public ModeGame modeGame { get; set; }

    [HideInInspector]
    public DataListMap dataMap;

    #region Monobehvior

    private void Awake()
    {
        if (Ins == null)
        {
            Ins = this;
            DontDestroyOnLoad(this);
        }
        else if (Ins != this)
        {
            Destroy(gameObject);
        }

        modeGame = ModeGame.Campaign;
        // Falls back to hero value 1 when no equipped hero has been stored.
        heroType = (HeroType)PlayerPrefs.GetInt("DataHeroEquip", 1);

        // The flag is set before the merge, so later launches skip it.
        if (PlayerPrefs.GetInt("UpdateDataMap") == 0)
        {
            PlayerPrefs.SetInt("UpdateDataMap", 1);
            // This local shadows the dataMap field, so the merge leaves the field untouched.
            DataListMap dataMap = null;
            Utils.LoadGameData<DataListMap>("DataMap.json", ref dataMap, "pass");

            string fileName = "DataMap.json".Replace(".json", string.Empty);
            TextAsset assetFile = Resources.Load<TextAsset>("Data/" + fileName);
            DataListMap dataMapLoad = JsonUtility.FromJson<DataListMap>(assetFile.text);

            // Appends only stages past the saved count, which keeps the progress on existing
            // stages; e.g. 3 saved and 5 bundled stages adds indices 3 and 4.
            for (int i = dataMap.listStage.Count; i < dataMapLoad.listStage.Count; i++)
            {
                dataMap.listStage.Add(dataMapLoad.listStage[i]);
            }

            Utils.SaveData("DataMap.json", dataMap, true, "pass");
        }
    }
    #endregion

    public void GetMapCurrent(ref int stage, ref int level)
    {
        level = dataMap.currentMapPlaying;
        stage = dataMap.currentStage;
    }

    public void SetMapCurrent(int stage, int level)
    {
        Utils.LoadGameData("DataMap.json", ref dataMap, "pass");
        dataMap.currentMapPlaying = level;
        dataMap.currentStage = stage;
        Utils.SaveData("DataMap.json", dataMap, true, "pass");
    }

    public void LoadDataMap()
    {
        Utils.LoadGameData("DataMap.json", ref dataMap, "pass");
    }

    public int GetGem()
    {
        // Indexes by the stage and level properties, both zero-based, and not by the saved current
        // map.
        return dataMap.listStage[stage].listLevel[level].gem;
    }

    /// <summary>
    /// Marks the level done (2) and unlocks the next one (1), returning 1. If it was the stage's
    /// last level, it marks it done, unlocks the next stage and its first level and returns 2. The
    /// final stage returns 0 and saves nothing.
    /// </summary>
    public int SaveDataMap(int stage, int level)
    {
        Utils.LoadGameData("DataMap.json", ref dataMap, "pass");

        // True for every stage that has a successor; with 5 stages, stages 0 to 3 pass.
        if (stage <= dataMap.listStage.Count - 2)
        {
            if (level <= dataMap.listStage[stage].listLevel.Count - 2)
            {
                dataMap.listStage[stage].listLevel[level + 1].status = 1;
                dataMap.listStage[stage].listLevel[level].status = 2;
                Utils.SaveData("DataMap.json", dataMap, true, "pass");
                return 1;
            }
            else
            {
                dataMap.listStage[stage + 1].status = 1;
                dataMap.listStage[stage + 1].listLevel[0].status = 1;
                dataMap.listStage[stage].listLevel[level].status = 2;

                Utils.SaveData("DataMap.json", dataMap, true, "pass");
                return 2;
            }
        }

        return 0;
    }
}
