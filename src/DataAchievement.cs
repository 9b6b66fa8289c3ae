using System.Collections.Generic;

/// <summary>
/// The achievements and their progress, saved in DataQuest.json.
/// </summary>
[System.Serializable]
public class DataAchievement
{
    public List<Achievement> listAchievement = new List<Achievement>();

    /// <summary>
    /// The achievement of that type, or null when the data has none.
    /// </summary>
    public Achievement GetAchievement(TypeQuest typeQuest)
    {
        for (int i = 0; i < listAchievement.Count; i++)
        {
            if (listAchievement[i].typeQuest == typeQuest)
            {
                return listAchievement[i];
            }
        }
        return null;
    }
}

/// <summary>
/// One achievement: its tiers, the count so far (kept across tiers), the tier being worked on,
/// whether that tier's reward waits to be claimed, and whether every tier is claimed.
/// </summary>
[System.Serializable]
public class Achievement
{
    public TypeQuest typeQuest;
    public string name;
    /// <summary>
    /// "*" stands for the tier's max.
    /// </summary>
    public string des;
    public int current;
    public int curIndexMax;
    public bool isReward;
    public bool isCompleted;
    public List<AchievementDetail> listDetail = new List<AchievementDetail>();
}

/// <summary>
/// One tier: the count to reach and the reward it pays.
/// </summary>
[System.Serializable]
public class AchievementDetail
{
    public int max;
    public int cost;
    public TypeReward typeReward;
}
