using System;
using System.Collections.Generic;
using UnityEngine;
using dorteDex;

[Serializable]
public class DataListMap
{
    public int currentMapPlaying;

    public int currentStage;

    public List<DataMap> listStage;

    /// <summary>
    /// Starts on the first map by default; currentStage is not set here and keeps its default.
    /// </summary>
    public DataListMap(List<DataMap> listDatamap, int currentMapPlaying = 1)
    {
        this.currentMapPlaying = currentMapPlaying;
        listStage = listDatamap;
    }

    /// <summary>
    /// Marks a level done and unlocks the next one, or the first level of the next stage once the
    /// last level of a stage is done, which also marks the stage done. A stage index past the end
    /// only logs.
    /// </summary>
    public void OpenNextMap(int stage, int level, bool isHack = false)
    {
        if (stage < listStage.Count)
        {
            if (level < listStage[stage].listLevel.Count - 1)
            {
                // The quest event fires only when the next level was still locked, so replaying a
                // finished level does not post it again.
                if (listStage[stage].listLevel[level + 1].status == 0)
                {
                    EventDispatcher.Instance.PostEvent(EventID.Quest, TypeQuest.getOutMyWay1);
                }
                listStage[stage].listLevel[level + 1].status = 1;
                listStage[stage].listLevel[level].status = 2;
                // isHack skips the reward flag, so the level is marked done without being counted
                // as rewarded.
                if (!isHack)
                {
                    listStage[stage].listLevel[level].isReward = true;
                }
                // MapControl's position moves forward with the unlock, so both must stay in step.
                MapControl.Ins.level++;
            }
            else if (stage + 1 < listStage.Count)
            {
                if (listStage[stage + 1].status == 0)
                {
                    EventDispatcher.Instance.PostEvent(EventID.Quest, TypeQuest.getOutMyWay1);
                }
                listStage[stage].status = 2;
                listStage[stage + 1].status = 1;
                listStage[stage + 1].listLevel[0].status = 1;
                listStage[stage].listLevel[level].status = 2;
                if (!isHack)
                {
                    listStage[stage].listLevel[level].isReward = true;
                }
                MapControl.Ins.stage++;
                MapControl.Ins.level = 0;
            }
            else
            {
                // The final stage's last level: nothing opens, and MapControl stays on it.
                listStage[stage].status = 2;
                listStage[stage].listLevel[level].status = 2;
                if (!isHack)
                {
                    listStage[stage].listLevel[level].isReward = true;
                }
            }
        }
        else
        {
            Debug.Log("full map");
        }
    }

    /// <summary>
    /// Sets every locked stage and level to 1 (Now); the ones already done stay 2 (Done).
    /// </summary>
    public void OpenFullMap()
    {
        for (int i = 0; i < listStage.Count; i++)
        {
            listStage[i].status = Mathf.Max(listStage[i].status, 1);
            for (int j = 0; j < listStage[i].listLevel.Count; j++)
            {
                listStage[i].listLevel[j].status = Mathf.Max(listStage[i].listLevel[j].status, 1);
            }
        }
    }

    /// <summary>
    /// Counts the levels in the given stage whose status is not 0 (Lock). An out-of-range stage
    /// returns 0.
    /// </summary>
    public int FindPassMissionInStage(int stage)
    {
        int result = 0;
        for (int i = 0; i < listStage.Count; i++)
        {
            if (i == stage)
            {
                for (int j = 0; j < listStage[i].listLevel.Count; j++)
                {
                    if (listStage[i].listLevel[j].status != 0)
                    {
                        result++;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Encodes the position as stage * 10 + level, so it assumes fewer than ten levels per stage.
    /// For example, the first locked level at stage 1, index 3 returns 13, which points at the
    /// level just before it.
    /// </summary>
    public int FindMissionLast()
    {
        for (int i = 0; i < listStage.Count; i++)
        {
            for (int j = 0; j < listStage[i].listLevel.Count; j++)
            {
                if (listStage[i].listLevel[j].status == 0)
                {
                    // A locked level at index 0 gives j - 1 = -1, so stage 2 yields 19 rather than
                    // a level in stage 2.
                    return i * 10 + (j - 1);
                }
            }
        }
        // With nothing locked, it is the last stage's last level. This throws if listStage is
        // empty.
        return (listStage.Count - 1) * 10 + (listStage[listStage.Count - 1].listLevel.Count - 1);
    }

    /// <summary>
    /// Returns {stage, level} of the first locked level, or {0, 0} when every level is unlocked.
    /// </summary>
    public int[] FindMissionLast2()
    {
        for (int i = 0; i < listStage.Count; i++)
        {
            for (int j = 0; j < listStage[i].listLevel.Count; j++)
            {
                if (listStage[i].listLevel[j].status == 0)
                {
                    return new int[2] { i, j };
                }
            }
        }
        return new int[2];
    }
}
