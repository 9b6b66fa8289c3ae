/*
 * Shows the same kind of random tip as LoadingUI, but from the TextTip resource, and stores its
 * index under the same PlayerPrefs key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI1 : MonoBehaviour
{
    public Text txtTip;
    public bool isLoading2;
    /// <summary>
    /// The file is reloaded on every call.
    /// </summary>
    string filename = "TextTip";
    void OnEnable()
    {
        Read();
    }
    public void Read() {
        if(txtTip == null){
            txtTip = GetComponentInChildren<Text>();
        }
        TextAsset asset =  Resources.Load<TextAsset>(filename);
        var dataLines = asset.text.Split(new[]{"\n"}, System.StringSplitOptions.None);
        // Random.Range with ints excludes its upper bound, so a file of 10 lines gives an index
        // from 0 to 9.
        if(!isLoading2){
            PlayerPrefs.SetInt("indexTextTip",Random.Range(0,dataLines.Length));
        }
        txtTip.text="TIP: "+dataLines[PlayerPrefs.GetInt("indexTextTip",0)];
        if(isLoading2){isLoading2=false;}
    }
}
