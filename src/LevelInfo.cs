/*
 * Serializable level definition: its number and its list of turns. The parameterless constructor
 * starts with an empty turn list.
 */
using System.Collections.Generic;

[System.Serializable]
public class LevelInfo
{
    public int level;
    public List<TurnInfo> listTurn;

    public LevelInfo()
    {
        if (listTurn == null)
        {
            listTurn = new List<TurnInfo>();
        }
    }

    public LevelInfo(int level, List<TurnInfo> listTurn)
    {
        this.level = level;
        this.listTurn = listTurn;
    }
}
