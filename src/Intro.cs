/*
 * Runs a five-click gameplay tutorial overlay. After a 5-second wait it shows the first move
 * panel, and each accepted click on btnClick advances through the second move, attack, dash and
 * skill panels. The fifth click hides every panel and counts down 3, 2, 1 before deactivating this
 * object. canClick blocks clicks before the wait ends and for one second after each accepted
 * click, until the invoked ResetClick reopens them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Intro : MonoBehaviour
{
    public Button btnClick;
    public GameObject introMove1;
    public GameObject introMove2;
    public GameObject introAtk;
    public GameObject introDash;
    public GameObject introSkill;
    public GameObject fill;
    public Text txtCount;
    private int indexClick;
    private bool canClick;

    private System.Collections.IEnumerator Start()
    {
        btnClick.onClick.AddListener(OnClickIntro);
        indexClick = 0;
        fill.SetActive(false);
        txtCount.gameObject.SetActive(false);
        // canClick starts false, so clicks during this wait do nothing.
        yield return new WaitForSeconds(5f);
        fill.SetActive(true);
        canClick = true;
        introMove1.SetActive(true);
        introMove2.SetActive(false);
        introAtk.SetActive(false);
        introDash.SetActive(false);
        introSkill.SetActive(false);
    }

    /// <summary>
    /// Shows 3, 2 and 1 one second apart, then deactivates this object, which ends the intro.
    /// </summary>
    private System.Collections.IEnumerator StartCounter()
    {
        txtCount.gameObject.SetActive(true);
        int temp = 3;
        while (temp > 0)
        {
            txtCount.text = string.Empty + temp;
            yield return new WaitForSeconds(1f);
            temp--;
        }
        this.gameObject.SetActive(false);
    }

    private void ResetClick()
    {
        canClick = true;
    }

    private void OnClickIntro()
    {
        if (canClick)
        {
            SoundManager.Ins.PlayClipSingle(TypeClip.click);
            canClick = false;
            // Invoke looks up ResetClick by its name string, so renaming that method stops clicks
            // from ever reopening.
            Invoke("ResetClick", 1);
            indexClick++;
            switch (indexClick)
            {
                case 1:
                    introMove1.SetActive(false);
                    introMove2.SetActive(true);
                    introAtk.SetActive(false);
                    introDash.SetActive(false);
                    introSkill.SetActive(false);
                    break;

                case 2:
                    introMove1.SetActive(false);
                    introMove2.SetActive(false);
                    introAtk.SetActive(true);
                    introDash.SetActive(false);
                    introSkill.SetActive(false);
                    break;

                case 3:
                    introMove1.SetActive(false);
                    introMove2.SetActive(false);
                    introAtk.SetActive(false);
                    introDash.SetActive(true);
                    introSkill.SetActive(false);
                    break;

                case 4:
                    introMove1.SetActive(false);
                    introMove2.SetActive(false);
                    introAtk.SetActive(false);
                    introDash.SetActive(false);
                    introSkill.SetActive(true);
                    break;

                case 5:
                    introMove1.SetActive(false);
                    introMove2.SetActive(false);
                    introAtk.SetActive(false);
                    introDash.SetActive(false);
                    introSkill.SetActive(false);
                    fill.SetActive(false);
                    // The coroutine runs on GameManager's component, so its lifetime does not
                    // depend on this object staying active.
                    GameManager.Ins.StartCoroutine(StartCounter());
                    break;

                // Clicks after the fifth land here and change nothing, though indexClick keeps
                // rising.
                default:
                    break;
            }
        }
    }
}
