/*
 * Editor-time lookup that fills listLevel from the children, placing each child's MapInfo at its
 * name's converted number minus one.
 */
using UnityEngine;
using extension;

public class StageInfo : MonoBehaviour
{
    public MapInfo[] listLevel;
    private void OnValidate()
    {
        listLevel = new MapInfo[this.transform.childCount];
        for (int i = 0; i < listLevel.Length; i++)
        {
            // The converted names must run from 1 to childCount, or an index falls out of range.
            int index = this.transform.GetChild(i).name.ConvertStringToInt() - 1;
            listLevel[index] = this.transform.GetChild(i).GetComponent<MapInfo>();
        }
    }
}
