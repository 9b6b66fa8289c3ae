/*
 * Acts as a level button on the map. Init stores a zero-based stage and level and shows them
 * one-based, so stage 0, level 2 reads "1-3". A click writes both values into MapControl, opens
 * the mission screen that reads them, and logs an analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using extension;
using Firebase.Analytics;

public class MapInfo : MonoBehaviour
{
    public bool isBoss;
    public Text txtlevel;
    int stage;
    int level;
    Button btnTemp;
    public Button btn
    {
        get
        {
            if (btnTemp == null)
            {
                btnTemp = GetComponent<Button>();
            }
            return btnTemp;
        }
    }
    void Start()
    {
        btn.onClick.AddListener(()=>{btn.AnimateBtn(OnClickBtn);});
    }
    public void Init(int stage, int level, bool active)
    {
        this.stage = stage;
        this.level = level;
        txtlevel.text = $"{string.Empty}{stage + 1}-{level + 1}";
        txtlevel.gameObject.SetActive(active);
    }
    [ContextMenu("Update text")]
    public void UpdateText()
    {
        if (txtlevel != null && this.transform.parent != null)
        {
            // Inspector context-menu action: the text is the parent's sibling index plus one, then
            // the value Utils.ConvertStringToInt gives for this object's name.
            txtlevel.text = $"{string.Empty}{(this.transform.parent.transform.GetSiblingIndex() + 1)}-{extension.Utils.ConvertStringToInt(this.name)}";
        }
    }

    public void OnClickBtn()
    {
        MapControl.Ins.modeGame = ModeGame.Campaign;
        MapControl.Ins.level = level;
        MapControl.Ins.stage = stage;
        // The values above must be set first, because MissionTargetUI reads them in OnEnable,
        // which runs as soon as it is activated.
        CanvasMenu.Ins.selectLevel.MissionTargetUI.gameObject.SetActive(true);
        // Because of the PlayerPrefs flag, the event is sent only the first time this stage and
        // level is opened on the device.
        if (PlayerPrefs.GetInt("Stage" + stage + "level" + level, 0) == 0)
        {
            PlayerPrefs.SetInt("Stage" + stage + "level" + level, 1);
            FirebaseAnalytics.LogEvent("Playing Stage " + stage  + " level "+ level);
        }
    }
}
