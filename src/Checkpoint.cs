/*
 * Switches one checkpoint's three trigger objects on and off. OpenWave turns on the middle
 * trigger, which calls CloseWave when reached.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public GameObject checkLeft;

    public GameObject checkRight;

    public GameObject checkMid;

    private void OnDisable()
    {
    }

    public void CloseWave()
    {
        CanvasGamePlay.Ins.imgDirection.SetActive(false);
        checkLeft.SetActive(true);
        checkRight.SetActive(true);
        // Turning checkMid off stops its Update, so CloseWave and the spawn start run only once
        // per wave.
        checkMid.SetActive(false);
        GameManager.Ins.spawnManager.StartSpawnEmemy(this);
    }

    public void OpenWave(bool isFirstWave = false)
    {
        // The left trigger is turned on only for the first wave.
        checkLeft.SetActive(isFirstWave);
        checkRight.SetActive(false);
        checkMid.SetActive(true);
    }

    public void CloseLeft()
    {
        checkLeft.SetActive(true);
        checkRight.SetActive(false);
        checkMid.SetActive(false);
    }
}
