/*
 * Gameplay canvas singleton that owns the loading overlay, which is shown from Start. Loading runs
 * a coroutine that shows the overlay, waits timeLoading seconds, invokes unityAction if one is set
 * and then hides the overlay. Loading1 only shows the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using dorteDex;
using UnityEngine.Events;

public class CanvasGamePlay : MonoBehaviour
{
    public GameObject imgDirection;
    public GameObject imgBlood;
    public PopupControl popupControl;
    public GameObject loading;
    public float timeLoading = 2;
    public GameObject rateObj;
    public static CanvasGamePlay Ins;
    public UnityAction unityAction;
    public GameObject[] parentControl;
    public GameObject warning;
    public GameObject imgDark;
    public GameObject imgDark2;
    public GameObject imgXich;
    public UIItemBuff uIItemBuff;
    private void Awake()
    {
        // Each Awake overwrites Ins, so the last canvas to wake becomes the instance.
        Ins = this;
    }

    private void Start()
    {
        loading.SetActive(true);
    }

    public void Loading1()
    {
        loading.SetActive(true);
    }

    public void Loading()
    {
        StartCoroutine(IELoading());
    }

    IEnumerator IELoading()
    {
        loading.SetActive(true);
        // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the overlay stays up and
        // the callback does not run.
        yield return new WaitForSeconds(timeLoading);
        if (unityAction != null)
            unityAction();
        loading.SetActive(false);
    }
}
