/*
 * Skill configuration asset, created from the GameConfiguration/DataSkill menu, that groups one
 * hero type's skills with its attack and dash icons. Skill holds one skill's flags, timings and
 * level data.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DataSkill", menuName = "GameConfiguration/DataSkill", order = 1)]
public class DataSkillInGame : ScriptableObject
{
    public HeroType heroType;
    public List<Skill>  listSkill;
    public Sprite iconAtk;
	public Sprite iconDash;
    /// <summary>
    /// Guarantees a non-null skill list on a fresh instance.
    /// </summary>
    public DataSkillInGame()
    {
        if (listSkill == null)
        {
            listSkill = new List<Skill>();
        }
    }
}

[System.Serializable]
public class DataSkillLevel
{
	public float attackPer; // %Attacknormal
	public int coin;
	public float timeCoolDown;

	public int duration;
	/// <summary>
	/// The countDown argument is stored as timeCoolDown.
	/// </summary>
	public DataSkillLevel(float attackPer, float attackMax,float countDown,int coin,int duration)
	{
		this.attackPer = attackPer;
		this.coin = coin;
		this.timeCoolDown = countDown;
		this.duration = duration;
	}
}

[System.Serializable]
public class Skill
{
	public string mName;
	public SkillTypeName typeName;
	public Sprite icon;
	public int levelUnlock;
	[TextArea(4,6)]
	public string descript;
	public bool isLoop;
	public bool isPush;
	public bool isFallAll;
	public bool isShock;
	public bool isAddBlood;
	public float timeShock;
	public float time;
	public float speed;
	public bool canMove;
	public DataSkillLevel dataLevel;
	/// <summary>
	/// Auto-properties, which Unity does not serialize, so these two values exist only at runtime.
	/// </summary>
	public float usedTime{get;set;}
	public float usedTimeBoss2{get;set;}
}
