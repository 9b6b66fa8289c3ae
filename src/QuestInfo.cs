/*
 * Shows one quest row. SetData fills the text, icon, progress bar and button state from the
 * achievement tier chosen by index, and the claim button posts a Reward event carrying the stored
 * quest type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfo : MonoBehaviour
{
    public Text txtDes;
    public Text txtCost;
    public Button btnClame;

    public TypeReward typeReward;

    public TypeQuest typeQuest;
    public int max;
    public int value;
    public Image imgValue;
    public Image slider;
    public Text txtRatio;
    public GameObject done;
    void Start()
    {
        btnClame.onClick.AddListener(OnClickClame);
    }
    void OnClickClame()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click, 1f);
        // Listeners learn which quest was claimed only from typeQuest, so SetData must run before
        // the button can be used.
        dorteDex.EventDispatcher.Instance.PostEvent(EventID.Reward, typeQuest);
    }
    /// <summary>
    /// currMax is an index into achievement, not a value; it must be inside the list or every
    /// achievement[currMax] read throws.
    /// </summary>
    public void SetData(string name, string des, List<AchievementDetail> achievement, Sprite iconValue, int curr, int currMax, TypeQuest typeQuest, bool isReward,bool isCompleted)
    {
        if(isCompleted)
        {
            btnClame.gameObject.SetActive(false);
            done.SetActive(true);
        }
        else
        {
            btnClame.gameObject.SetActive(true);
            done.SetActive(false);
        } 

        btnClame.interactable = isReward;
          this.typeQuest = typeQuest;
          // Each "*" in des becomes the tier's max, so "Win * games" with max 10 becomes "Win 10
          // games".
          txtDes.text = des.Replace("*", string.Empty + achievement[currMax].max);
          txtCost.text = achievement[currMax].cost.ToString();
          typeReward = achievement[currMax].typeReward;
          imgValue.sprite = iconValue;
          // Casting both values to float avoids integer division: curr 3 of max 10 fills 0.3
          // rather than 0.
          slider.fillAmount = (float)curr / (float)achievement[currMax].max;
          txtRatio.text = string.Empty +  curr + "/" + achievement[currMax].max;
     }
}
