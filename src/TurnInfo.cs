/*
 * Serializable turn entry: a name, its enemy list and start and step percent values; the list
 * starts empty.
 */
using System.Collections.Generic;

[System.Serializable]
public class TurnInfo
{
    public string Name;
    public List<EnemyInfo> listEnemy;
    public float StartPercent;
    public float StepPercent;

    public TurnInfo()
    {
        listEnemy = new List<EnemyInfo>();
    }
}
