/*
 * Serializable spawn entry for one enemy kind. The three-argument constructor sets the type, the
 * level and a count of one.
 */
using System.Collections.Generic;

[System.Serializable]
public class EnemyInfo
{
	public bool IsMiniBoss;
	public bool isBoss;
	public EnemyType enemyType;
    public PositionType posType;
	public int level;
	public int count;

	public List<int> EnemyLevels = new List<int>();

	public EnemyInfo()
	{
	}

	public EnemyInfo(EnemyType enemyType, int coin, int level)
	{
		this.enemyType = enemyType;
		this.count = 1;
		this.level = level;
	}
}
