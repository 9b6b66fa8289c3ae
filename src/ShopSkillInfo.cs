/*
 * Drives one skill card in the shop. Its state lives in PlayerPrefs under keys built from the
 * skill id. "Skill{id}buy" is nonzero once the skill is owned, and "Skill{id}use" is 2 when the
 * skill is ticked and 1 when it is not. While "PlayBuySkill{id}" is 0, the skill is obtained by
 * watching a rewarded video; after that it costs gems. UpdateDataBuy re-reads these keys and picks
 * which of the video, gem and tick buttons to show, and every method that writes the keys calls it
 * afterwards.
 */
using extension;
using UnityEngine;
using UnityEngine.UI;

public class ShopSkillInfo : MonoBehaviour
{

    public Text txtName;
    public Image imgIcon;
    public Text txtDescript;
    public Button btnGem, btnVideo;
    public Text txtCost;

    public Button btnTick;
    public Sprite[] iconTick;

    /// <summary>
    /// Counted by ShopSkillUI.FindTicked to cap how many skills are ticked.
    /// </summary>
    public bool isTick;


    string nameItem;
    int cost;
    int id;

    private void Start()
    {

        btnGem.onClick.AddListener(() =>
        {
            btnGem.AnimateBtn(OnClickBuy);
        });

        btnVideo.onClick.AddListener(() =>
        {
            btnVideo.AnimateBtn(OnClickVideo);
        });

        btnTick.onClick.AddListener(OnClickTick);

    }

    public void CheckFirst()
    {
        // A skill not yet claimed by video shows only the video button; after a claim it shows
        // only the gem button.
        if(PlayerPrefs.GetInt("PlayBuySkill" + id, 0) == 0)
        {
            btnVideo.gameObject.SetActive(true);
            btnGem.gameObject.SetActive(false);
        }
        else
        {
            btnVideo.gameObject.SetActive(false);
            btnGem.gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// Only a finished reward grants the skill and marks the video offer as used.
    /// </summary>
    void CompleteVideo(bool para)
    {
        if (para)
        {
            PlayerPrefs.SetInt("PlayBuySkill" + id, 1);
            PlayerPrefs.SetInt("Skill" + id + "buy", 1);
            UpdateDataBuy();
        }
    }

    void OnClickVideo()
    {
        API.Instance.ShowReward(CompleteVideo);
    }

   /// <summary>
   /// Clears ownership and selection but leaves the video flag, so a claimed skill is offered for
   /// gems next time.
   /// </summary>
   public void ResetValue()
    {
        PlayerPrefs.SetInt("Skill" + id + "use", 0);

        PlayerPrefs.SetInt("Skill" + id + "buy", 0);

    }

    void OnClickTick()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click, 1f);

        // Below three ticked skills the tick toggles freely. At three, it can only be cleared: a
        // fourth unticked card stays unticked.
        if (CanvasMenu.Ins.shopUI.shopSkillUI.FindTicked() < 3)
        {
            isTick = !isTick;
            btnTick.GetComponent<Image>().sprite = !isTick ? iconTick[0] : iconTick[1];
            // Stores 2 for ticked and 1 for unticked; 0 is left only by ResetValue or by a skill
            // never ticked.
            int temp = isTick ? 2 : 1;

            PlayerPrefs.SetInt("Skill" + id + "use", temp);

            UpdateDataBuy();
        }
        else
        {
            if (isTick)
            {
                isTick = false;
                btnTick.GetComponent<Image>().sprite = !isTick ? iconTick[0] : iconTick[1];
                int temp = isTick ? 2 : 1;

                PlayerPrefs.SetInt("Skill" + id + "use", temp);

                UpdateDataBuy();

            }
        }

    }

    void OnClickBuy()
    {
        // A refused gem spend opens the gem purchase dialog and leaves the skill unowned.
        bool status = CanvasMenu.Ins.SaveDataGem(-cost);
        if (!status)
        {
            CanvasMenu.Ins.shopUI.dialogBuyCoin.SetText(TypeCoin.Gem);
            return;
        }

        PlayerPrefs.SetInt("Skill" + id + "buy", 1);

        UpdateDataBuy();
    }

    public void SetItemData(string nameItem, Sprite icon, string descript,int cost , int id)
    {
        // The id must be set before UpdateDataBuy runs, because every PlayerPrefs key is built
        // from it.
        this.id = id;
        this.cost = cost;
        this.nameItem = nameItem;
        txtName.text = nameItem;
        imgIcon.sprite = icon;
        txtDescript.text = descript;
        txtCost.text = cost.ToString();


        UpdateDataBuy();
    }

    void UpdateDataBuy()
    {
        int isBuy = PlayerPrefs.GetInt("Skill" + id + "buy", 0);
        int use = PlayerPrefs.GetInt("Skill" + id + "use", 0);

        if (isBuy != 0)
        {
            CanvasMenu.Ins.shopUI.WarningSkill();
            btnVideo.gameObject.SetActive(false);
            btnGem.gameObject.SetActive(false);
            btnTick.gameObject.SetActive(true);
            // Restores the tick state from the saved selection whenever the card refreshes.
            isTick = (use == 2) ? true : false;
            btnTick.GetComponent<Image>().sprite = !isTick ? iconTick[0] : iconTick[1];
        }
        else
        {
            CheckFirst();
            btnTick.gameObject.SetActive(false);
        }
    }
}
