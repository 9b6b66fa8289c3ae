/*
 * A yes/no dialog whose No button only hides it; this dialog never reads or changes the popup
 * stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBuyItem : MonoBehaviour
{
    public Button btnYes;
    public Button btnNo;
    void Start()
    {
        btnNo.onClick.AddListener(OnClickNo);
        btnYes.onClick.AddListener(OnClickYes);
    }
    void OnClickYes()
    {
        
    }
    void OnClickNo()
    {
        this.gameObject.SetActive(false);
    }
}
