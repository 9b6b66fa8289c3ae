/*
 * Shows one random line of the TextLoading resource as a tip each time it is enabled. The text is
 * loaded once and cached. The chosen index is kept in PlayerPrefs under a key that LoadingUI1
 * shares.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : MonoBehaviour
{
    public Text txtTip;
    public bool isLoading2;

    string textLoading;
    void OnEnable()
    {
        Read();
    }
    public void Read() {
        if(textLoading == null){
        TextAsset asset =  Resources.Load("TextLoading") as TextAsset;
         textLoading = asset.text;
        }
        if(txtTip == null){
            txtTip = GetComponentInChildren<Text>();
        }
        string[] dataLines = textLoading.Split(new[]{"\n"}, System.StringSplitOptions.None);
        // When isLoading2 is set, the stored index is reused and the flag is then cleared, so only
        // the next enable repeats the previous tip.
        if(!isLoading2){
            PlayerPrefs.SetInt("indexTextTip",Random.Range(0,dataLines.Length));
        }
        txtTip.text="TIP: "+dataLines[PlayerPrefs.GetInt("indexTextTip",0)];
        if(isLoading2){isLoading2=false;}
    }
}
