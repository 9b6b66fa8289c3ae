/*
 * Fills a row of skill cells from the current hero's skill list and shows the chosen skill's icon,
 * name, damage, cooldown, description and unlock level in a detail panel. Cell i shows skill i, so
 * the skill list needs at least as many entries as there are cells.
 */
using UnityEngine;
using UnityEngine.UI;
public class EquipSkill : MonoBehaviour {
    public EquipSkillInfo[] gridSkill;
    public GameObject imgSelect;
    public Image imgSkill;
    public Text txtNameSkill;
    public Text txtDescript;
    public Text txtDamage;
    public Text txtCooldown;
    public Text txtLevel;
    private HeroInfo heroInfo;

    // Use this for initialization
    void Start()
    {
        heroInfo = DataControl.Ins.dataHero.FindHero(MapControl.Ins.heroType);
        for (int i = 0; i < gridSkill.Length; i++)
        {
            // Each listener needs its own copy of the index, because the shared loop variable ends
            // at gridSkill.Length and every click would then read past the array.
            int temp = i;
            gridSkill[i].Init(heroInfo.dataSkill.listSkill[i].icon, heroInfo.dataSkill.listSkill[i].mName);
            gridSkill[i].btn.onClick.AddListener(() => OnClickSkill(temp));
        }
        OnClickSkill(0);
    }

    /// <summary>
    /// Refreshes the cells after a hero change without adding listeners again, which would make one
    /// click run the handler twice.
    /// </summary>
    public void LoadData()
    {
        heroInfo = DataControl.Ins.dataHero.FindHero(MapControl.Ins.heroType);
        for (int i = 0; i < gridSkill.Length; i++)
        {
            gridSkill[i].Init(heroInfo.dataSkill.listSkill[i].icon, heroInfo.dataSkill.listSkill[i].mName);
        }
        OnClickSkill(0);

    }
    private void OnClickSkill(int index)
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click, 1);
        imgSelect.transform.parent = gridSkill[index].transform;
        imgSelect.transform.position = gridSkill[index].posSelect.position;

        imgSkill.sprite = gridSkill[index].img.sprite;
        txtNameSkill.text = gridSkill[index].txtName.text;
        // Damage is the hero's base attack scaled by the skill's percentage; for example,
        // attackStart 50 with attackPer 120 gives 50 * 120 / 100 = 60.
        txtDamage.text = "Damage <color=#DE0307FF>" + (heroInfo.attackStart * heroInfo.dataSkill.listSkill[index].dataLevel.attackPer / 100f).ToString() + "</color>";
        txtCooldown.text = "Cooldown <color=#F3E000FF>" + heroInfo.dataSkill.listSkill[index].dataLevel.timeCoolDown.ToString() + "s</color>";
        txtDescript.text = heroInfo.dataSkill.listSkill[index].descript;
        txtLevel.text = "Level unlock: <color=#F3E000FF>" + heroInfo.dataSkill.listSkill[index].levelUnlock + "</color>";
    }


}
public class EquipSkillInfo : MonoBehaviour
{
    public Button btn;
    public Image img;
    public Text txtName;
    public Transform posSelect;
    public void Init(Sprite icon, string mName)
    {
        img.sprite = icon;
        txtName.text = mName;
    }
}
