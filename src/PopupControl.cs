/*
 * Routes pause requests from the pause button and the Escape key to the pause popup, and holds
 * references to the other gameplay popups.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupControl : MonoBehaviour
{
    public Win win;
    public Gameover gameover;
    public Transform goMoreLive;
    public Pause pause;
    public Button btnPause;
    bool isPause;
    void Start()
    {
        btnPause.onClick.AddListener(OnClickBtnPause);
    }
    private void Update()
    {
        // Escape opens the pause only while playing, and closes it from any state while setting
        // gameState back to playing.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(!pause.gameObject.activeInHierarchy)
            {
                if (GameManager.Ins.gameState == GameState.playing)
                {
                    this.Pause();
                }
            }
            else
            {
                GameManager.Ins.gameState = GameState.playing;
                pause.gameObject.SetActive(false);
            }
        }
    }
    private void OnClickBtnPause()
    {
        if (GameManager.Ins.gameState == GameState.playing)
        {
            // isPause flips on every press while playing, so odd presses go through Pause() and
            // its ad, while even presses open the panel directly.
            isPause = !isPause;
            if(isPause)
            {
                this.Pause();
            }
            else
            {
                pause.gameObject.SetActive(true);
                Time.timeScale = 0;
            }            
        }
    }
    bool isShowFull;
    private void Pause()
    {
        // While IntroStart is still 0, the panel opens at once with no full-screen ad.
        if (PlayerPrefs.GetInt("IntroStart", 0) == 0)
        {
            pause.gameObject.SetActive(true);
            Time.timeScale = 0;
            return;
        }
        // Otherwise the panel appears in the ad's callback, but time stops right away.
        API.Instance.ShowFull(()=> 
        {
            pause.gameObject.SetActive(true);
        });
        Time.timeScale = 0;
    }
}
