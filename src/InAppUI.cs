/*
 * Feeds each gem and coin shop tile its icon, price and amount at Start, matching the tile list,
 * the icon array and the data array by index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class InAppUI : MonoBehaviour
{
    public InAppData[] dataGem;
    public InAppData[] dataCoin;
    public List<InAppInfo> listGem;
    public List<InAppInfo> listCoin;
    public Sprite[] iconGem;
    public Sprite[] iconCoin;
    /// <summary>
    /// Editor context-menu action; each run multiplies every gem value by 4 again, so two runs turn
    /// 10 into 160, and the coin action below does the same with 20.
    /// </summary>
    [ContextMenu("update Gem")]
    public void UpdateGem()
    {
        for (int i = 0; i < dataGem.Length; i++)
        {
            dataGem[i].value = dataGem[i].value * 4;
        }
    }
    [ContextMenu("Update coin")]
    public void UpdateCoin()
    {
        for (int i = 0; i < dataCoin.Length; i++)
        {
            dataCoin[i].value = dataCoin[i].value * 20;
        }
    }
    void Start ()
    {
        // Each list index reads the icon and data at that index, so both arrays must be at least
        // as long as the list.
        for (int i = 0; i < listGem.Count; i++)
        {
            listGem[i].SetData(iconGem[i],dataGem[i].cost,dataGem[i].value);
        }
        for (int i = 0; i < listCoin.Count; i++)
        {
            listCoin[i].SetData(iconCoin[i], (int)dataCoin[i].cost, dataCoin[i].value);
        }
    }
}
[System.Serializable]
public class InAppData
{
    public float cost;
    public int value;
}
