/*
 * Provides test buttons that call each API ad and navigation method, writing a status line to
 * TxtStatus before each call and again from the completion callbacks of full and reward ads.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAPI : MonoBehaviour
{
    public Text TxtStatus;

    public void ShowBanner()
    {
        TxtStatus.text = "Call show banner!";
        API.Instance.ShowBanner();
    }
    
    public void HideBanner()
    {
        TxtStatus.text = "Call hide banner!";
        API.Instance.HideBanner();
    }
    
    public void ShowFull()
    {
        TxtStatus.text = "Call show full!";
        API.Instance.ShowFull(() =>
        {
            TxtStatus.text = "Show full closed!";});
    }

    public void ShowReward()
    {
        TxtStatus.text = "Call show reward!";
        // The isComplete flag is ignored; the same text shows whether or not the reward finished.
        API.Instance.ShowReward(isComplete =>
        {
            TxtStatus.text = "Show reward finish & closed!";
        });
    }

    public void GotoGame()
    {
        TxtStatus.text = "Call go to game!";
        API.Instance.GotoGame();
    }
    
    public void GotoStore()
    {
        TxtStatus.text = "Call go to store!";
        API.Instance.GotoStore();
    }
}
