/*
 * Runs a gift-code popup. Enabling it hides the old message and pushes it onto the popup stack. OK
 * checks the network and the input field, Get opens urlGift, and Close pops the stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftCodeUI : MonoBehaviour
{
    public string urlGift;
    public InputField inputField;
    public Button btnOk;
    public Button btnGetGiftCode;
    public Button btnClose;
    public Transform txtGift;
    void OnEnable()
    {
        txtGift.gameObject.SetActive(false);
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
    }
    void Start()
    {
        btnGetGiftCode.onClick.AddListener(OnClickGet);
        btnClose.onClick.AddListener(OnClickClose);
        btnOk.onClick.AddListener(OnClickOk);
    }
    /// <summary>
    /// With no network the connection message shows. An empty field hides the message, and any
    /// other text gets the not-available message whatever it says.
    /// </summary>
    void OnClickOk()
    {
        if(Application.internetReachability == NetworkReachability.NotReachable){
            txtGift.GetComponent<Text>().text = "No Internet Connection";
            txtGift.gameObject.SetActive(true);
        }else{
            if(inputField.text == string.Empty){
                txtGift.gameObject.SetActive(false);
            }else{
                txtGift.GetComponent<Text>().text = "Gift code not available";   
                txtGift.gameObject.SetActive(true);
            } 
        }  
    }
    void OnClickClose()
    {
        CanvasMenu.Ins.listPopup.Pop();
        this.gameObject.SetActive(false);
    }
    void OnClickGet()
    {
        // Hands urlGift to the platform's URL handler; nothing here waits for a result.
        Application.OpenURL(urlGift);
    }
}
