/*
 * Sets up the list of skill cards in Start: card i is bound to listSkillItem[i] with id i+1, so
 * the skill ids start at 1. FindTicked counts the selected cards for the three-skill cap.
 * OnDisable asks MissionTargetUI to reload skill data. listSkillItem needs at least as many
 * entries as listSkill.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopSkillUI : MonoBehaviour
{

    public List<ShopSkillInfo> listSkill;

    /// <summary>
    /// Counts the ticked skill cards; each card compares the result with 3 before it allows another
    /// tick.
    /// </summary>
    public int FindTicked()
    {
        int count = 0;
        for (int i = 0; i < listSkill.Count; i++)
        {
            if (listSkill[i].isTick)
            {
                count++;
            }
        }

        return count;
    }

    private void Start()
    {
        for (int i = 0; i < listSkill.Count; i++)
        {
            listSkill[i].SetItemData(DataControl.Ins.dataItem.listSkillItem[i].nameItem, DataControl.Ins.dataItem.listSkillItem[i].icon, DataControl.Ins.dataItem.listSkillItem[i].des, DataControl.Ins.dataItem.listSkillItem[i].coin, (i + 1));
        }
    }

    private void OnDisable()
    {
        CanvasMenu.Ins.selectLevel.MissionTargetUI.LoadDataSkill();
    }

}
