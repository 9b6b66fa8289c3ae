/*
 * Lists the saved achievements as reusable rows and lets the player claim tier rewards. Each time
 * the panel opens, Show reloads DataQuest.json and fills one QuestInfo per achievement. A Reward
 * event from a row reloads the data, pays that tier, moves on or completes the achievement, saves,
 * clears the badge when nothing is left to claim and redraws. Opening pushes the panel on
 * CanvasMenu's popup stack and closing pops it, so these two calls stay paired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using extension;

/// <summary>
/// The achievements panel: one QuestInfo per achievement in DataQuest.json. Claiming a tier
/// (EventID.Reward from QuestInfo) pays its coins or gems, moves to the next tier (or completes the
/// achievement after the last one) and saves.
/// </summary>
public class Quest : MonoBehaviour
{
    const string fileData = "DataQuest.json";
    const string password = "SAVE_KEY_PLACEHOLDER";

    public QuestInfo questPrefab;
    public Transform content;
    /// <summary>
    /// The reward icons, by TypeReward.
    /// </summary>
    public Sprite[] iconReward;
    public Button btnClose;
    readonly List<QuestInfo> questInfos = new List<QuestInfo>();

    void Start()
    {
        btnClose.onClick.AddListener(() => btnClose.AnimateBtn(OnClickClose));
        // Registered once in Start rather than OnEnable, so reopening the panel adds no second
        // handler.
        dorteDex.EventDispatcher.Instance.RegisterListener(EventID.Reward, (obj) => Reward((TypeQuest)obj));
    }

    void OnEnable()
    {
        CanvasMenu.Ins.listPopup.Push(gameObject);
        Show();
    }

    void OnClickClose()
    {
        CanvasMenu.Ins.listPopup.Pop();
        gameObject.SetActive(false);
    }

    void Show()
    {
        DataAchievement data = null;
        Utils.LoadGameData(fileData, ref data, password);
        for (int i = 0; i < data.listAchievement.Count; i++)
        {
            // Rows are reused across openings; with 3 rows and 4 achievements, one new row is made
            // at i = 3.
            if (i == questInfos.Count)
            {
                questInfos.Add(Instantiate(questPrefab, content));
            }
            Achievement quest = data.listAchievement[i];
            // curIndexMax stays on the last tier after completion, so it is always a valid index
            // here.
            questInfos[i].SetData(quest.name, quest.des, quest.listDetail, iconReward[(int)quest.listDetail[quest.curIndexMax].typeReward],
                quest.current, quest.curIndexMax, quest.typeQuest, quest.isReward, quest.isCompleted);
        }
    }

    void Reward(TypeQuest typeQuest)
    {
        DataAchievement data = null;
        Utils.LoadGameData(fileData, ref data, password);
        Achievement quest = data.GetAchievement(typeQuest);
        // A repeated claim finds isReward already false and pays nothing.
        if (quest == null || !quest.isReward)
        {
            return;
        }
        AchievementDetail detail = quest.listDetail[quest.curIndexMax];
        if (detail.typeReward == TypeReward.Gem)
        {
            CanvasMenu.Ins.SaveDataGem(detail.cost);
        }
        else
        {
            CanvasMenu.Ins.SaveDataCoin(detail.cost);
        }
        quest.isReward = false;
        if (quest.curIndexMax + 1 < quest.listDetail.Count)
        {
            quest.curIndexMax++;
            // A count already past the next tier makes it claimable at once: with current 25 and
            // tiers 10 and 20, claiming the first leaves the second ready.
            quest.isReward = quest.current >= quest.listDetail[quest.curIndexMax].max;
        }
        else
        {
            quest.isCompleted = true;
        }
        Utils.SaveData(fileData, data, true, password);
        // The badge goes once nothing is left to claim.
        if (!data.listAchievement.Exists(x => x.isReward))
        {
            dorteDex.EventDispatcher.Instance.PostEvent(EventID.notification, 31);
        }
        Show();
    }
}
