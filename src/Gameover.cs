/*
 * Drives the game-over popup. Enabling it freezes game time, slides the panel in, plays a
 * three-stage Spine animation, fills in the killer enemy's stats and pays out the run's coins.
 * Survival mode also records the reached wave and the best wave in PlayerPrefs. Disabling it
 * resets the game state and, in survival, the wave counter. The buttons either rebuild the map in
 * place or load scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using Spine;
using extension;

public class Gameover : MonoBehaviour
{
    public Button btnQuit;
    public Button btnReplay;
    public Transform goLeft;
    public Text txtLevel;
    public Text txtNameEnemy;
    public Text txtHp;
    public Text txtDamage;
    public Image icon;
    public Text txtRecord;
    public Text txtHighRecord;
    public Text txtGold;
    SkeletonGraphic aniWinTemp;
    /// <summary>
    /// Found lazily on first use under the second child, so the child order must keep the Spine
    /// graphic there.
    /// </summary>
    SkeletonGraphic aniWin
    {
        get
        {
            if (aniWinTemp == null)
            {
                aniWinTemp = transform.GetChild(1).GetComponentInChildren<SkeletonGraphic>();
            }
            return aniWinTemp;
        }
    }
    [SpineAnimation]
    public string[] aniShowWin;
    void Start()
    {
        btnQuit.onClick.AddListener(() => btnQuit.AnimateBtn(OnClickQuit));
        btnReplay.onClick.AddListener(() => btnReplay.AnimateBtn(OnClickReStart));
        aniWin.AnimationState.Complete += AnimationState_Complete;
    }

    /// <summary>
    /// Chains the animations: once aniShowWin[1] finishes, aniShowWin[2] loops, so aniShowWin needs
    /// at least three names.
    /// </summary>
    private void AnimationState_Complete(TrackEntry trackEntry)
    {
        if(trackEntry.Animation.name == aniShowWin[1])
        {
            aniWin.AnimationState.ClearTracks();
            aniWin.AnimationState.SetAnimation(0, aniShowWin[2], true);
        }
    }
    private void OnEnable()
    {
        // kiem tra 
        if (PlayerPrefs.GetInt("PlayFirstLose", 0) == 0 && PlayerPrefs.GetInt("IntroStart", 0) >= 3)
        {
            // Set once, and only after IntroStart has reached 3; it is never cleared here.
            PlayerPrefs.SetInt("PlayFirstLose", 1);
        }
        // Game time stops while the popup is open; the slide tween uses SetUpdate(true) so it
        // still runs, and in this class only OnClickReStart sets the scale back to 1.
        Time.timeScale = 0;
        try
        {
            // The first animation is set but its object is hidden until the slide finishes;
            // exceptions here and in the OnComplete are swallowed so the rest of OnEnable still
            // runs.
            aniWin.AnimationState.ClearTracks();
            aniWin.AnimationState.SetAnimation(0, aniShowWin[0], false);
            aniWin.gameObject.SetActive(false);
        }
        catch
        {
        }

        if (MapControl.Ins.modeGame == ModeGame.Servival)
        {
            txtLevel.gameObject.SetActive(false);
        }
        else
        {
            txtLevel.gameObject.SetActive(true);
            if (MapControl.Ins != null)
            {
                txtLevel.text = "Level " + (MapControl.Ins.level + 1) + " - Stage " + (MapControl.Ins.stage + 1);
            }
        }
        // Starts off to the side at x 1434 and slides to 640 in 0.3 s, then reveals the Spine
        // graphic and plays aniShowWin[1].
        goLeft.transform.localPosition = new Vector3(1434, 0, 0);
        goLeft.transform.DOLocalMoveX(640, 0.3f).SetUpdate(true).OnComplete(()=> 
        {
            try
            {
                aniWin.gameObject.SetActive(true);
                aniWin.AnimationState.ClearTracks();
                aniWin.AnimationState.SetAnimation(0, aniShowWin[1], false);
            }
            catch
            {
            }
        });
        // Reads the enemy stored in enemyKill on the player, so it must be set before this popup
        // is enabled.
        txtNameEnemy.text = GameManager.Ins.spawnManager.playerControl.enemyKill.nameEnemy;
        txtHp.text = string.Empty + GameManager.Ins.spawnManager.playerControl.enemyKill.hp.ToString("f0");
        txtDamage.text = string.Empty + GameManager.Ins.spawnManager.playerControl.enemyKill.attack.ToString("f0");
        icon.sprite = GameManager.Ins.enemyPrefab.GetIconEnemy(GameManager.Ins.spawnManager.playerControl.enemyKill.enemyType);
        if (MapControl.Ins.modeGame == ModeGame.Servival)
        {
            //tính tiền túy theo chặn
            float coin = GameManager.GetRewardSurvival(GameManager.Ins.spawnManager.currentMapServival) + GameManager.Ins.spawnManager.playerControl.coinCollect;
            // Waves below 2 pay only the collected coins; from wave 2 on, the survival reward for
            // the wave is added, so wave 1 gives coinCollect alone.
            if(GameManager.Ins.spawnManager.currentMapServival< 2)
            {
                coin = GameManager.Ins.spawnManager.playerControl.coinCollect;
            }
            DataControl.Ins.SaveDataCoin((int)coin);
            txtGold.text = coin.ToString("f0");
            // HightWave keeps the highest wave ever reached, while LastWave always takes this
            // run's wave.
            PlayerPrefs.SetInt("HightWave", Mathf.Max(GameManager.Ins.spawnManager.currentMapServival, PlayerPrefs.GetInt("HightWave", 1)));
            PlayerPrefs.SetInt("LastWave", GameManager.Ins.spawnManager.currentMapServival);
            txtLevel.gameObject.SetActive(false);
            txtRecord.gameObject.SetActive(true);
            txtHighRecord.gameObject.SetActive(true);
            txtRecord.text = "Record: Wave " + GameManager.Ins.spawnManager.currentMapServival;
            txtHighRecord.text = "Highest Record: Wave " + PlayerPrefs.GetInt("HightWave", 1);
        }
        else
        {
            txtLevel.gameObject.SetActive(true);
            txtRecord.gameObject.SetActive(false);
            txtHighRecord.gameObject.SetActive(false);
            txtGold.text = GameManager.Ins.spawnManager.playerControl.coinCollect.ToString("f0");
            DataControl.Ins.SaveDataCoin(GameManager.Ins.spawnManager.playerControl.coinCollect);
        }
    }
    private void OnDisable()
    {
        // Closing the popup puts the game back into the playing state and restarts the survival
        // count at wave 1.
        GameManager.Ins.gameState = GameState.playing;
        if (MapControl.Ins.modeGame == ModeGame.Servival)
        {
            GameManager.Ins.spawnManager.currentMapServival = 1;
        }
    }
    void OnClickReStart()
    {
        SoundManager.Ins.Stop(TypeAudioGroup.fx);
        GameManager.Ins.spawnManager.CleanMap();
        GameManager.Ins.spawnManager.ReStartMap(GameManager.Ins.spawnManager.heroType);
        SoundManager.Ins.PlayMusic(TypeClip.musicGamePlay, 0.6f);
        gameObject.SetActive(false);
        Time.timeScale = 1;
    }
    void OnClickQuit()
    {
        CanvasGamePlay.Ins.Loading1();
        SoundManager.Ins.Stop(TypeAudioGroup.fx);
        SoundManager.Ins.FadeMusic(() =>
        {
            SoundManager.Ins.PlayMusic(TypeClip.musicMenu, 1);
        }, 1.7f);
        GameManager.Ins.LoadScene(0);
    }
}
