/*
 * Runtime skill record holding index, id, type, level and timing data. ToString prints the index,
 * id and type name in brackets, such as "[2 7 ...]".
 */
using UnityEngine;

public class SkillInfo : MonoBehaviour
{
    public Skill skill { get; set; }
    public int skillIndex { get; set; }
    public int skillId { get; set; }
    public int level { get; set; }
    public SkillTypeName typeName { get; set; }
    public DataSkillLevel dataLevel { get; set; }
    public float usedTime { get; set; }

    /// <summary>
    /// Sets only the index, id, type and level data; skill, level and usedTime keep their defaults.
    /// </summary>
    public SkillInfo(int skillIndex, int skillId, SkillTypeName typeName, DataSkillLevel data)
    {
        this.skillIndex = skillIndex;
        this.skillId = skillId;
        this.typeName = typeName;
        this.dataLevel = data;
    }

    public override string ToString()
    {
        return string.Format("[{0} {1} {2}]", skillIndex, skillId, typeName.ToString());
    }
}
