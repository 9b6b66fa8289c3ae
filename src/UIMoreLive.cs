/*
 * Revive popup: No hides it, shows a full-screen ad through API and then opens the game-over
 * popup, while Yes shows a reward ad and revives the player only if that ad reports completion.
 * isRevied records which choice was made.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMoreLive : MonoBehaviour
{
    public bool isRevied = false;
    /// <summary>
    /// Percentage of HP restored on revive; 10 passes 0.1 to MoreLive.
    /// </summary>
    public int perHp = 10;
    public Button btnYes;
    public Button btnNo;
    // Start is called before the first frame update
    void Start()
    {
        btnNo.onClick.AddListener(OnClickClose);
        btnYes.onClick.AddListener(OnClickYes);
    }

    void OnClickClose()
    {
        isRevied = false;
        gameObject.SetActive(false);
        API.Instance.ShowFull(() =>
        {
            CanvasGamePlay.Ins.popupControl.gameover.gameObject.SetActive(true);
        });
    }

    void OnClickYes()
    {
        API.Instance.ShowReward(Complete);
    }

    void Complete(bool isComplete)
    {
        if (isComplete)
        {
            isRevied = true;
            gameObject.SetActive(false);
            GameManager.Ins.spawnManager.playerControl.MoreLive(perHp / 100f);
        }
    }
}
