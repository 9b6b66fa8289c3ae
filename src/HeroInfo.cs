/*
 * Asset describing one hero: prefabs, art, prices, per-level stat values and skill data, plus save
 * helpers. SaveDataHero copies the level and experience into heroInfo2, then writes it to
 * fileDataHero. SaveDataSkill raises one skill's level in dataSkill2, then writes that to
 * fileDataSkill.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "HeroInfo", menuName = "DataGame/Hero Info", order = 2)]
public class HeroInfo : ScriptableObject
{
    public GameObject prefab;
    public GameObject prefabBoss2;
    public HeroType heroType;
    public Sprite iconHero;
    public string nameHero;
    public int gem;
    public int coin;
    public int levelToUnlock;

    public float hpStart;
    public float hpLevelUp;

    public float attackStart;
    public float attackLevelUp;

    public float critHitStart;
    public float critHitLevelUp;

    public float critRateStart;
    public float critRateLevelUp;

    public string fileDataHero;
    public string fileDataSkill;
    public DataSkillInGame dataSkill;
    [HideInInspector]
    public DataSkillInGame2 dataSkill2;

    public List<DataNormalAttack> normalAttacks;

    [HideInInspector]
    public HeroInfo2 heroInfo2;

    public string description;
    public Sprite iconSelect;
    public Sprite iconUnSelect;
    public Sprite iconBigDecription;

    public int maxLevel = 100;

    /// <summary>
    /// constructor.
    /// </summary>
    public HeroInfo(HeroType heroType, List<DataNormalAttack> normalAttacks)
    {
        this.heroType = heroType;
        this.maxLevel = 100;
        this.normalAttacks = normalAttacks;
    }

    #region Data

    /// <summary>
    /// Saves the information of the data.
    /// </summary>
    public void SaveDataHero(int currentLevel, float exp)
    {
        // heroInfo2 is hidden in the inspector, so it has to be assigned from code before this is
        // called.
        this.heroInfo2.currentLevel = currentLevel;
        this.heroInfo2.exp = exp;
        extension.Utils.SaveData(this.fileDataHero, this.heroInfo2, true, "pass");
    }

    /// <summary>
    /// Saves the data skill.
    /// </summary>
    /// <param name="skillType">Skill type.</param>
    public void SaveDataSkill(SkillTypeName skillType)
    {
        // Only the first skill whose typeName equals skillType is changed, because the loop stops
        // there.
        for (int i = 0; i < this.dataSkill2.listDataSkill.Count; i++)
        {
            if (this.dataSkill2.listDataSkill[i].typeName.Equals(skillType))
            {
                // Example: level 4 with maxLevel 5 becomes 5, and a skill already at 5 stays at 5.
                if (this.dataSkill2.listDataSkill[i].level < this.dataSkill2.listDataSkill[i].maxLevel)
                {
                    this.dataSkill2.listDataSkill[i].level += 1;
                }
                break;
            }
        }
        // The file is written even when no skill matched or the level was already at its maximum.
        extension.Extension.SaveData(this.dataSkill2, this.fileDataSkill, true);
    }
    #endregion

}
