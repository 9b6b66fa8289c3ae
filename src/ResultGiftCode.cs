/*
 * Shows a gift-code reward summary. Init returns the previous reward cells to the pool and spawns
 * one ItemGiftCodeInfo cell per reward across the parent containers. It then activates the popup,
 * whose OnEnable pushes it onto the popup stack, and Close pops it. ItemGiftCodeData is the
 * per-reward record that Init reads.
 */
using UnityEngine;

public class ResultGiftCode : MonoBehaviour
{
    public Transform[] parent;
    public GameObject item;

    void OnEnable() {
        CanvasMenu.Ins.listPopup.Push(this.gameObject);
    }
    public void Init(ItemGiftCodeData[] itemGiftCodeDatas) {
        // The previous code's rewards go back to the pool first.
        for (int j = 0; j < parent.Length; j++)
        {
            // Counting down keeps each remaining child's index unchanged if a child leaves its
            // parent.
            for (int k = parent[j].childCount - 1; k >= 0; k--)
            {
                parent[j].GetChild(k).gameObject.Recycle();
            }
        }
        for (int i = 0; i < itemGiftCodeDatas.Length; i++)
        {
            for (int j = 0; j < parent.Length; j++)
            {
                if(itemGiftCodeDatas[i]==null){continue;}
                // Each reward goes into the first container with fewer than 4 children: with two
                // containers, 6 rewards fill them 4 and 2. Once all are full, further rewards are
                // not shown, and null entries are skipped.
                if(parent[j].childCount<4){
                    GameObject itemGiftCode = item.Spawn(parent[j]);
                    itemGiftCode.transform.localScale = new Vector3(1,1,1);
                    itemGiftCode.GetComponent<ItemGiftCodeInfo>().Init(itemGiftCodeDatas[i].icon,itemGiftCodeDatas[i].bg,itemGiftCodeDatas[i].value);
                    break;
                }
            }
        }
        this.gameObject.SetActive(true);
    }
    public void Close() {
        CanvasMenu.Ins.listPopup.Pop();
        this.gameObject.SetActive(false); 
    }
}
public class ItemGiftCodeData{
    public Sprite bg;
    public Sprite icon;
    public int value;
    public ItemGiftCodeData(Sprite icon,Sprite bg,int value) {
        this.bg = bg;
        this.icon = icon;
        this.value = value; 
    }
}
