/*
 * Runs a gift-code popup. Once the Firebase fetch completes, it loads a newline-separated code
 * list from remote config, and typing enables the confirm button. On confirm, the typed text is
 * matched against the part of each line before its first hyphen. A match is saved in PlayerPrefs
 * so each code redeems once; the popup is then popped off the CanvasMenu stack and hidden, and the
 * full line goes to OnGiftCodeDone. The banner shows while the popup is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GiftCodeManager : MonoBehaviour
{
    public static GiftCodeManager Instance;

    private static GiftCodeManager _instance;

    public static Action<string> OnGiftCodeDone;

    [SerializeField] private InputField _input;

    public Transform txtGift;

    [SerializeField] private string keyGiftCode;

    [SerializeField] private Button _btnConfirm;

    public Transform content;

    private void Start()
    {
        // Clears the serialized value, so every confirm fails until remote config supplies a list.
        keyGiftCode = string.Empty;
        StartCoroutine(InitListGiftCodeKey());
        _input.onValueChanged.AddListener(OnInputChanged);
    }

    private void OnEnable()
    {
        API.Instance.ShowBanner();
        // Pushed on every enable; ButtonCancel and a valid code pop it.
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
        content.localScale = new Vector3(0, 0, 0);
        content.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        txtGift.gameObject.SetActive(false);
        _btnConfirm.interactable = false;
    }

    private void OnDisable()
    {
        API.Instance.HideBanner();
    }

    private void OnInputChanged(string arg0)
    {
        // Any non-empty text, even spaces, enables confirm; validity is only checked on click.
        _btnConfirm.interactable = (arg0 != string.Empty);
    }

    IEnumerator InitListGiftCodeKey()
    {
        yield return new WaitUntil(() => API.Instance.IsFirebaseFetchCompleted);
        var data = FirebaseRemoteConfig.GetValue("GiftCode_Shadow_1", null).StringValue;
        // An empty remote value leaves keyGiftCode empty, so every confirm shows the invalid
        // message.
        if (data != string.Empty)
        {
            keyGiftCode = data;
        }
    }

    public void GetGiftCode()
    {
        string data = FirebaseRemoteConfig.GetValue("Link_Giftcode", null).StringValue;
        Application.OpenURL(data);
    }

    public void OnButtonConfirmClick()
    {
        string codePlayer = _input.text;
        // The PlayerPrefs key is per code, so a redeemed code reports as invalid on later tries.
        if (keyGiftCode != string.Empty && PlayerPrefs.GetInt("GetGiftCode" + codePlayer, 0) == 0)
        {
            var val = keyGiftCode.Split('\n');
            for (int i = 0; i < val.Length; i++)
            {
                // Example: the line "ABC-100" matches input "ABC"; a line without a hyphen must
                // match in full.
                if (codePlayer == (val[i].Split('-')[0]))
                {
                    PlayerPrefs.SetInt("GetGiftCode" + codePlayer, 1);
                    CanvasMenu.Ins.listPopup.Pop();
                    gameObject.SetActive(false);
                    if (OnGiftCodeDone != null)
                    {
                        // Subscribers get the whole matched line, e.g. "ABC-100", including the
                        // part after the hyphen.
                        OnGiftCodeDone(val[i]);
                    }

                    this.ShowNotify("Done");
                    _input.text = string.Empty;
                    return;
                }
            }
        }

        this.ShowNotify("Invalid gift code!");
    }

    public void ShowNotify(string content)
    {
        txtGift.GetComponent<Text>().text = content;
        txtGift.gameObject.SetActive(true);
    }

    public void ButtonCancel()
    {
        CanvasMenu.Ins.listPopup.Pop();
        this.gameObject.SetActive(false);
    }
}
