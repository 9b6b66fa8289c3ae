/*
 * The in-game pause popup. Enabling it freezes game time, slides the panel in, and shows the level
 * and stage, or in survival the current and best wave. Disabling it restores a time scale of 1.
 * Its buttons resume, rebuild the map in place, load scene 0, or toggle the shared SoundManager
 * mute flags, with iconSound[1] meaning muted and iconSound[0] meaning unmuted.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using extension;
public class Pause : MonoBehaviour
{
    public Button btnQuit;
    public Button btnResume;
    public Text txtLevel;
    public Button btnSound;
    public Button btnMusic;
    public Sprite[] iconSound;
    public Transform goLeft;
    public Text txtRecord;
    public Text txtHighRecord;
    public Button[] btnRate;
    public Button btnRestart;
    void Start()
    {
        btnQuit.onClick.AddListener(() => btnQuit.AnimateBtn(OnClickQuit));
        btnRestart.onClick.AddListener(() => btnRestart.AnimateBtn(OnClickRestart));
        btnResume.onClick.AddListener(() => btnResume.AnimateBtn(OnClickResume));
        btnMusic.onClick.AddListener(OnClickMusic);
        btnSound.onClick.AddListener(OnClickSound);
        // The icons are synced with the static mute flags once, so they match choices made before
        // this popup first starts.
        if (SoundManager.isMuteSound)
        {
            btnSound.GetComponent<Image>().sprite = iconSound[1];
        }
        else
        {
            btnSound.GetComponent<Image>().sprite = iconSound[0];
        }
        if (SoundManager.isMuteMusic)
        {
            btnMusic.GetComponent<Image>().sprite = iconSound[1];
        }
        else
        {
            btnMusic.GetComponent<Image>().sprite = iconSound[0];
        }
    }

    private void OnClickSound()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click);
        SoundManager.isMuteSound = !SoundManager.isMuteSound;
        if (SoundManager.isMuteSound)
        {
            btnSound.GetComponent<Image>().sprite = iconSound[1];
        }
        else
        {
            btnSound.GetComponent<Image>().sprite = iconSound[0];
        }
    }

    /// <summary>
    /// Deactivating the popup runs OnDisable, which restores a time scale of 1 for the restarted
    /// map.
    /// </summary>
    void OnClickRestart()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click);
        SoundManager.Ins.Stop(TypeAudioGroup.fx);
        GameManager.Ins.spawnManager.CleanMap();
        GameManager.Ins.spawnManager.ReStartMap(GameManager.Ins.spawnManager.heroType);
        gameObject.SetActive(false);
    }
    void OnClickResume()
    {
        GameManager.Ins.gameState = GameState.playing;
        gameObject.SetActive(false);
    }
    void OnClickQuit()
    {
        CanvasGamePlay.Ins.Loading1();
        SoundManager.Ins.FadeMusic(() =>
        {
            SoundManager.Ins.PlayMusic(TypeClip.musicMenu, 1);
        }, 1.7f);
        SoundManager.Ins.Stop(TypeAudioGroup.fx);
        GameManager.Ins.LoadScene(0);
    }
    void OnClickMusic()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click);
        // The flag flips before the icon and MuteMusic read it, so both use the new state.
        SoundManager.isMuteMusic = !SoundManager.isMuteMusic;
        if (SoundManager.isMuteMusic)
        {
            btnMusic.GetComponent<Image>().sprite = iconSound[1];
            SoundManager.Ins.MuteMusic(true);
        }
        else
        {
            btnMusic.GetComponent<Image>().sprite = iconSound[0];
            SoundManager.Ins.MuteMusic(false);
        }
    }
    private void OnEnable()
    {
        if (MapControl.Ins != null)
        {
            txtLevel.text = "Level " + (MapControl.Ins.level + 1) + " - Stage " + (MapControl.Ins.stage + 1);
        }
        Time.timeScale = 0;
        //kiem tra tut
        if (PlayerPrefs.GetInt("IntroStart", 0) == 0)
        {
            // Opening pause moves IntroStart from 0 to 1; after that PopupControl shows the
            // full-screen ad before pausing, and InputControl stops force-unlocking skills.
            PlayerPrefs.SetInt("IntroStart", 1);
        }
        //anim
        goLeft.transform.localPosition = new Vector3(1434, 0, 0);
        // Slides from x 1434 to 640 in 0.3 s on unscaled time, since game time was just frozen.
        goLeft.transform.DOLocalMoveX(640, 0.3f).SetUpdate(true);
        //data
        if (MapControl.Ins.modeGame == ModeGame.Servival)
        {
            // Survival mode swaps the level text for the current wave and the best wave that
            // Gameover stores as HightWave, which defaults to 1.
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
        }
    }
    private void OnDisable()
    {
        // Restores normal speed however the popup is closed, including through Restart and Resume.
        Time.timeScale = 1;
    }
}
