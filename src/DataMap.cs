/*
 * Serializable stage progress data. Each DataMap names a stage and holds its 0/1/2 status and its
 * levels. Each DataLevel holds its own status, reward flag, gem and coin amounts, drop values,
 * ratios and item names.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DataMap
{
    public string nameMap;

    /// <summary>
    /// 0: Lock 
    /// 1: Now 
    /// 2: Done
    /// </summary>
    public int status;

    public List<DataLevel> listLevel;

    public DataMap(string nameMap, int status, List<DataLevel> dataLevel)
    {
        this.nameMap = nameMap;
        this.status = status;
        listLevel = dataLevel;
    }
}
[Serializable]
public class DataLevel
{
    public int id;

    public int[] drop;

    /// <summary>
    /// 0: Lock
    /// 1: Now
    /// 2: Done
    /// </summary>
    public int status;

    public int gem;

    public int coin;

    public bool isReward;

    public string txtItem;

    public int ratioNormal;

    public int ratioRare;

    public int ratioLeg;

    public List<string> typeItem;

    public DataLevel(int id, int status)
    {
        // Every new level starts with a four-entry drop array holding 100 in its first slot and
        // zeros after, whatever the arguments are.
        drop = new int[4] { 100, 0, 0, 0 };
        this.id = id;
        this.status = status;
        if (typeItem == null)
        {
            typeItem = new List<string>();
        }
    }
}
