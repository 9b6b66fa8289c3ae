/*
 * Serializable per-skill level records with lookup by skill type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class SkillInfo2
{
    public SkillTypeName typeName;
    public int maxLevel = 100;
    public int level = 1;
}

[System.Serializable]
public class DataSkillInGame2
{
    public List<SkillInfo2> listDataSkill;

    /// <summary>
    /// A new instance holds five entries at level 1 of 100, all with the default typeName, so
    /// GetSkill on that type returns the first entry until the types are set.
    /// </summary>
    public DataSkillInGame2()
    {
        if (listDataSkill == null)
        {
            listDataSkill = new List<SkillInfo2>();
            for (int i = 0; i < 5; i++)
            {
                listDataSkill.Add(new SkillInfo2());
            }
        }
    }

    public SkillInfo2 GetSkill(SkillTypeName skillType)
    {
        // Returns the first entry with a matching type, or null if none matches.
        for (int i = 0; i < listDataSkill.Count; i++)
        {
            if (listDataSkill[i].typeName == skillType)
            {
                return listDataSkill[i];
            }
        }

        return null;
    }

}
