/*
 * Editor asset that holds app and ad configuration strings and builds store page addresses from
 * the running application's identifier.
 */
using UnityEngine;

[System.Serializable]
public class GameConfig : ScriptableObject {
    public bool isConfig;

    public string PackageName;

    public string ProductName;

    public string Name;

    public string ID_BANNER;

    public string ID_FULL;

    public string ID_UNITY_ADS;

    public string ID_REWARD;

    public string ID_FACEBOOK;

    public string NAME_FACEBOOK;

    public string ID_GA;

    public string password;

    public bool isEncrypt;

    public static string pathRate = "https://play.google.com/store/apps/details?id=";

    public static string pathMore = "https://play.google.com/store/apps/details?id=";

    public string LOG_GA
    {
        get
        {
            return (Application.identifier + " " + Application.version);
        }
    }

    public string UrlMore
    {
        get
        {
            return pathRate + Application.identifier;
        }
    }

    public string UrlRate
    {
        get
        {
            return pathRate + Application.identifier;
        }
    }
}
