/*
 * Runs the equipment screen's shell: tab switching, back navigation through the shared popup
 * stack, the current hero's animated preview and its stat readout. EquipStatic and EquipUpgrade
 * call ChangeSkin and LoadDataHero after equipping or upgrading, so the preview and numbers follow
 * the saved data. Enabling the panel pushes it onto the popup stack and the back buttons pop it.
 * Disabling the panel returns it to the first tab.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using extension;
public class EquipUI : MonoBehaviour
{
    public EquipSkill equipSkill;
    public EquipStatic equipStatic;
    public EquipTabInfo[] tabInfo;
    public EquipPlayerInfo[] listPlayer;
    public Text txtNameHero;
    public Text txtDamage;
    public Text txtHp;
    public Text txtCrit;
    public Text txtRate;
    public Button btnBack;
    public Button btnBack1;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < tabInfo.Length; i++)
        {
            int temp = i;
            tabInfo[i].btnTab.onClick.AddListener(() => OnClickTab(temp));
            tabInfo[i].Init(i == 0);
        }
        LoadDataHero(true);
        btnBack.onClick.AddListener(() => btnBack.AnimateBtn(OnClickBack));
        // The second back button also closes the panel, then shows the shop hint and swaps the
        // shop and equipment buttons on the level select screen.
        btnBack1.onClick.AddListener(() =>
        {
            OnClickBack();
            CanvasMenu.Ins.selectLevel.introUpgradeShop.SetActive(true);
            CanvasMenu.Ins.selectLevel.btnShop2.gameObject.SetActive(true);
            CanvasMenu.Ins.selectLevel.btnEquipment2.gameObject.SetActive(false);
        });
    }
    private void OnDisable()
    {

		OnClickTab (0);

    }

    private void OnEnable()
    {
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
    }

    void OnClickBack()
    {
        CanvasMenu.Ins.listPopup.Pop();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the first preview whose hero type matches the current hero gets the skin; with no
    /// match, nothing changes.
    /// </summary>
    public void ChangeSkin(int index)
    {
        for (int i = 0; i < listPlayer.Length; i++)
        {
            if (MapControl.Ins.heroType == listPlayer[i].heroType)
            {
                listPlayer[i].ChangeSkill(index);
                return;
            }
        }
    }
    public void LoadDataHero(bool isMove = false)
    {
        HeroInfo info = DataControl.Ins.dataHero.FindHero(MapControl.Ins.heroType);
        for (int i = 0; i < listPlayer.Length; i++)
        {
            if (MapControl.Ins.heroType == listPlayer[i].heroType)
            {
                listPlayer[i].Select(true);
                // The slide-in starts 415 units to the left and tweens 415 to the right relative
                // to that, so the preview ends where it was; for example, x = 0 goes to -415 and
                // back to 0 in 0.2 s. DOKill first stops any earlier tween, which would otherwise
                // shift the end point.
                if (isMove)
                {
                    listPlayer[i].ani.transform.DOKill();
                    listPlayer[i].ani.transform.localPosition = new Vector3(listPlayer[i].ani.transform.localPosition.x - 415, listPlayer[i].ani.transform.localPosition.y, 0);
                    listPlayer[i].ani.transform.DOLocalMoveX(415, 0.2f).SetRelative().SetEase(Ease.Linear);
                }

            }
            else
            {
                listPlayer[i].Select(false);
            }
        }
        txtNameHero.text = info.nameHero;
        // The bonuses of the items the hero has equipped (the bag's cells show the open tab).
        float[] equip = DataControl.Ins.GetEquipUpgrade(info.heroInfo2);
        float dmg = equip[0];
        float hp = equip[1];
        float crit = equip[2];
        float rate = equip[3];
        // The f0 format rounds to a whole number, so 123.6 shows as 124.
        txtDamage.text = "Damage : <color=#DE0307FF>" + (GameManager.GetDamage(info.heroInfo2.currentLevel, info.attackStart) + dmg).ToString("f0")+"</color>";
        txtHp.text = "Hp : <color=#DE0307FF>" + (GameManager.GetHp(info.heroInfo2.currentLevel, info.hpStart) + hp).ToString("f0") + "</color>";
        // Crit values are capped at 100 before formatting; for example, a base of 95 plus a bonus
        // of 10 shows 100.0%.
        txtCrit.text = "Crit Damage:  <color=#00FF34FF>" + Mathf.Min((GameManager.GetCritHit(info.heroInfo2.currentLevel, info.critHitStart) + crit), 100).ToString("f1") + "%</color>";
        txtRate.text = "Crit Rate:  <color=#00FF34FF>" + Mathf.Min((GameManager.GetCritRate(info.heroInfo2.currentLevel, info.critRateStart) + rate), 100).ToString("f1") + "%</color>";
    }
    void OnClickTab(int temp)
    {
        for (int i = 0; i < tabInfo.Length; i++)
        {
            tabInfo[i].Init(i == temp);
        }
    }

}
[System.Serializable]
public class EquipTabInfo
{
    public Button btnTab;
    public Image img;
    public Sprite[] icon;
    public GameObject content;
    /// <summary>
    /// icon[0] is the selected look and icon[1] the unselected one; only the selected tab's content
    /// stays active.
    /// </summary>
    public void Init(bool isClick)
    {
        if (isClick)
        {
            img.sprite = icon[0];
            content.SetActive(true);
        }
        else
        {
            img.sprite = icon[1];
            content.SetActive(false);
        }
    }
}
[System.Serializable]
public class EquipPlayerInfo
{
    public SkeletonGraphic ani;
    [SpineSkin]
    public string[] skin;
    public HeroType heroType;
    public void Select(bool isSelect)
    {
        if (isSelect)
        {
            ani.gameObject.SetActive(true);
        }
        else
        {
            ani.gameObject.SetActive(false);
        }
    }
    public void ChangeSkill(int i)
    {
        // Resetting the slots to the setup pose makes the new skin's attachments appear at once.
        ani.Skeleton.SetSkin(skin[i]);
        ani.Skeleton.SetSlotsToSetupPose();
    }
}
