/*
 * Sets up the on-screen attack, dash, move and five skill buttons for a hero, and forwards
 * cooldown requests to the dash button or to a skill button by index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InputControl : MonoBehaviour
{
    public ButtonCooldown[] btnSkills;
    public ButtonCooldown btnDash;
    public ETCButton btnAtk;
    public ETCButton btnMoveRight;
    public ETCButton btnMoveLeft;
    public Image[] imgSkill;
    public Sprite iconLockSkill;
    readonly int maxSkill = 5;
    public void LoadSkill(int levelHero, List<Skill> listHeroes,Sprite iconAtk,Sprite iconDash)
    {
        btnDash.InitButton(false);
        btnMoveLeft.ResetButton();
        btnMoveRight.ResetButton();
        btnAtk.normalSprite = iconAtk;
        btnAtk.GetComponent<Image>().sprite = iconAtk;
        btnAtk.pressedSprite = iconAtk;
        btnDash.InitButton(false, iconDash);
        // Slots past the hero's skill list stay locked; for example, levelHero 3 with unlock
        // levels 1, 2 and 5 opens slots 0 and 1 and locks slots 2 to 4.
        for (int i = 0; i < maxSkill; i++)
        {
            if (i < listHeroes.Count)
            {
                if (levelHero >= listHeroes[i].levelUnlock)
                {
                    btnSkills[i].InitButton(false, listHeroes[i].icon);
                }
                else
                {
                    btnSkills[i].InitButton(true, iconLockSkill);
                }
                // These later calls override the level check: while IntroStart is still 0, or in
                // test mode, every listed skill is shown unlocked.
                if (PlayerPrefs.GetInt("IntroStart", 0) == 0)
                {
                    btnSkills[i].InitButton(false, listHeroes[i].icon);
                }
                if(GameManager.Ins.isTest)
                {
                    btnSkills[i].InitButton(false, listHeroes[i].icon);
                }
            }
            else
            {
                btnSkills[i].InitButton(true, iconLockSkill);
            }
            
        }
    }
    public void SetCoolDownDash(float time)
    {
        btnDash.StartCoolDown(time);
    }
    public void SetCoolDownSkill(int index, float time)
    {
        btnSkills[index].StartCoolDown(time);
    }
}
