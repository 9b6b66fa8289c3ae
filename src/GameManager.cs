/*
 * A scene singleton that holds references to the gameplay managers and the current GameState, plus
 * static formulas for level scaling. Awake keeps the first instance in Ins and puts the game in
 * the menu state. Start registers a listener that advances an achievement on each EventID.Quest
 * event by loading, updating and saving DataQuest.json.
 */
using extension;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Ins;
    public SpawnManager spawnManager;
    public EnemyPrefab enemyPrefab;
    public PrefabControl prefabControl;
    public SlowMotion timerManager;
    public UIGamePlay uiGamePlay;
    public InputControl inputControl;
    public CameraControl cameraControl;
    public bool isTest;
    [ContextMenu("Delete data")]
    public void DeletePrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    public GameState gameState;

    private void Awake()
    {
        // A later instance leaves Ins pointing at the first one but still sets its own state to
        // menu.
        if (Ins == null)
        {
            Ins = this;
        }
        gameState = GameState.menu;
    }

    public void LoadScene(int i)
    {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(i);
    }

    private void Start()
    {
        RegisterAchievement();
    }

    private void RegisterAchievement()
    {
        dorteDex.EventDispatcher.Instance.RegisterListener(EventID.Quest, (System.Object obj) => {
            TypeQuest typesQuest = (TypeQuest)obj;
            DataAchievement questData = null;
            Utils.LoadGameData("DataQuest.json", ref questData, "SAVE_KEY_PLACEHOLDER");
            var quest = questData.GetAchievement(typesQuest);
            // Counts the event only while the reward is unclaimed, the quest is not completed and
            // progress is below the current tier's max.
            if (!quest.isReward && !quest.isCompleted && quest.current < quest.listDetail[quest.curIndexMax].max)
            {
                questData.GetAchievement(typesQuest).current += 1;
                if(questData.GetAchievement(typesQuest).current >= questData.GetAchievement(typesQuest).listDetail[questData.GetAchievement(typesQuest).curIndexMax].max)
                {
                    // Reaching the tier max marks the reward as claimable and raises the achievement
                    // badge (stored for the menu, as Win does for the equipment one); the file is
                    // saved on every counted event.
                    questData.GetAchievement(typesQuest).isReward = true;
                    PlayerPrefs.SetInt("noti" + 30, 30);
                    dorteDex.EventDispatcher.Instance.PostEvent(EventID.notification, 30);
                }
                Utils.SaveData("DataQuest.json", questData, true, "SAVE_KEY_PLACEHOLDER");
            }
        });
    }

    /// <summary>
    /// Compounds start by ratio[k] percent per level in integer arithmetic, truncating at each
    /// step. For example, start 100 with ratio {10, 20} at level 2 gives 110, then 110 + 22 = 132.
    /// ratio needs at least level entries. Each step computes the recursive value twice, so the
    /// number of calls doubles per level.
    /// </summary>
    public static int GetResultItem(int level, int start, int[] ratio)
    {
        if(level == 0)
        {
            return start;
        }
        return GetResultItem(level - 1, start, ratio) + (GetResultItem(level - 1, start, ratio) * ratio[level - 1]) / 100;
    }

    /// <summary>
    /// Wave 1 pays 100, and each later wave n adds (5+n)% of the previous reward plus 10n; wave 2
    /// gives 100 + 7 + 20 = 127. wave must be at least 1 to reach the base case.
    /// </summary>
    public static float GetRewardSurvival(int wave)
    {
        if (wave == 1)
        {
            return 100;
        }

        var current = GetRewardSurvival(wave - 1);
        return ((5 + wave) / 100f) * current + 10 * wave + current;
    }

    /// <summary>
    /// Level 1 is start raised by ratio percent, and each further level compounds another ratio
    /// percent; start 100 with ratio 10 at level 3 gives 110 × 1.21 = 133.1.
    /// </summary>
    public static float GetResult(int level, float start, float ratio)
    {
        return (start + start * ratio / 100) * Mathf.Pow((1 + ratio / 100), (level - 1));
    }
    /// <summary>
    /// The same compounding at a fixed 8%: start 100 gives 108 at level 1 and about 116.64 at level
    /// 2.
    /// </summary>
    public static float GetDamage(int level, float start)
    {
        var ratioScaleDamage = 8f / 100f; // 8%
        return (start + start * ratioScaleDamage) * Mathf.Pow((1 + ratioScaleDamage), (level - 1));
    }
    /// <summary>
    /// The same compounding at 15%: start 100 gives 115 at level 1 and 132.25 at level 2.
    /// </summary>
    public static float GetHp(int level, float start)
    {
        var ratioScaleHp = 15f / 100f; // 15%
        return (start + start * ratioScaleHp) * Mathf.Pow((1 + ratioScaleHp), (level - 1));
    }
    /// <summary>
    /// Crit values grow linearly: 2 per level here, 1 per level in GetCritRate.
    /// </summary>
    public static float GetCritHit(int level, float start)
    {
        return start + 2 * level;
    }
    public static float GetCritRate(int level, float start)
    {
        return start + 1 * level;
    }
}
