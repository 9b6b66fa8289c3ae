/*
 * Lets the player pick a hero. Start hides the loading overlay. Each hero button shows the
 * overlay, stores the chosen hero in MapControl and loads scene 1 asynchronously. Back only hides
 * this panel and does not touch the popup stack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectHero : MonoBehaviour
{
    public Button btnBack;
    public Button player1;
    public Button player2;

    void Start()
    {
        CanvasMenu.Ins.loading.SetActive(false);
        player1.onClick.AddListener(()=>{
            CanvasMenu.Ins.loading.SetActive(true);
            MapControl.Ins.heroType = HeroType.Player1;
            SceneManager.LoadSceneAsync(1);
        });
        player2.onClick.AddListener(()=>{
            CanvasMenu.Ins.loading.SetActive(true);
            MapControl.Ins.heroType = HeroType.Player2;
            SceneManager.LoadSceneAsync(1);
        });
        btnBack.onClick.AddListener(()=>{
            this.gameObject.SetActive(false);
        });
    }
}
