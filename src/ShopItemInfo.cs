/*
 * Drives one shop card. It shows an item's name, icon, stats, grade border and two prices, and
 * handles its buttons. cost[0] is the gem price and cost[1] is the coin price, and the btnGem
 * index that is clicked picks which one is charged. Clicking the card opens it in the shop's
 * detail view and moves the selection marker onto it. Buying first needs a free inventory slot of
 * the item's kind; it then opens the buy dialog and leaves on the shop a callback that charges the
 * price, adds the item to the inventory at level 1 and posts notification and quest events.
 */
using extension;
using UnityEngine;
using UnityEngine.UI;
using dorteDex;

public class ShopItemInfo : MonoBehaviour
{


    /// <summary>
    /// When true, the card does not register the card-click handler; only the buy buttons react.
    /// </summary>
    public bool isDetail;

    public Button btn;
    public Text txtName, txtDamage, txtHp, txtHit, txtRate;
    public Image imgIcon;
    public Button[] btnGem;
    public Text[] txtCost;

    /// <summary>
    /// Set by SetItemData, in the same order as btnGem: gem price first, coin price second.
    /// </summary>
    [HideInInspector]
    public int[] cost;
    public int id;
    public TypeItem typeItem;
    public TypeItemDetail typeItemDetail;

    public Image imgBorder;
    public Sprite[] iconBorder;

    public Text txtGrade;

    private void Start()
    {
        for (int i = 0; i < btnGem.Length; i++)
        {
            // Copies the loop index so each listener keeps its own button's index; the loop
            // variable itself would hold btnGem.Length by the time a click arrives.
            int temp = i;
            btnGem[i].onClick.AddListener(() =>
            {
                OnClickBuy(temp);
            });
        }



        if (!isDetail)
        {
            btn.onClick.AddListener(OnClickItem);
        }

    }

    public void OnClickItem()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click, 1f);
        CanvasMenu.Ins.shopUI.GetComponent<Shop>().ShowDetailItem(this);
        // Reparents the shop's selection marker under the card's first child, then zeroes its
        // local position so it sits centred there.
        CanvasMenu.Ins.shopUI.GetComponent<Shop>().select.parent = this.transform.GetChild(0);
        CanvasMenu.Ins.shopUI.GetComponent<Shop>().select.localPosition = new Vector3(0, 0, 0);
    }

    private void OnClickBuy(int i)
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click, 1f);

        // Buying needs a free slot in the item's tab; with none, the slot dialog opens and no
        // purchase callback is set.
        if (CanvasMenu.Ins.equip.equipStatic.gridSlotUI.FindEmtySlot(typeItem) < 1)
        {
            CanvasMenu.Ins.dialogSlot.isPlay = false;
            CanvasMenu.Ins.dialogSlot.gameObject.SetActive(true);
        }
        else
        {
            CanvasMenu.Ins.shopUI.dialogBuy.SetActive(true);
            // Replaces any earlier callback, so the last buy button pressed decides what a
            // confirmation buys.
            CanvasMenu.Ins.shopUI.callbackBuy = () =>
            {
                bool status = false;
                // Index 0 pays in gems; any other index pays in coins.
                if (i == 0)
                {
                    // The price is negated because a negative amount means spending. A refusal
                    // leaves the balance unchanged, opens the gem purchase dialog and adds no
                    // item.
                    status = CanvasMenu.Ins.SaveDataGem(-cost[0]);
                    if (!status)
                    {
                        CanvasMenu.Ins.shopUI.dialogBuyCoin.SetText(TypeCoin.Gem);
                        return;
                    }
                }
                else
                {
                    status = CanvasMenu.Ins.SaveDataCoin(-cost[1]);
                    if (!status)
                    {
                        CanvasMenu.Ins.shopUI.dialogBuyCoin.SetText(TypeCoin.Coin);
                        return;
                    }
                }

                EventDispatcher.Instance.PostEvent(EventID.notification, 10);

                CanvasMenu.Ins.shopUI.LogSuccessfull();

                CanvasMenu.Ins.equip.equipStatic.gridSlotUI.LoadData();
                DataItem2 dataItem = null;
                // The inventory save is loaded only to get the next free id for the new item,
                // which starts at level 1.
                Utils.LoadGameData<DataItem2>("DataItem.json", ref dataItem, "pass");
                CanvasMenu.Ins.equip.equipStatic.gridSlotUI.AddItem(new DataItemInfo2(dataItem.GetNextId(), id, typeItem, typeItemDetail, 1));


                // Only Rare and Legendary purchases post a quest event; Normal items post none.
                if (typeItemDetail == TypeItemDetail.Rare)
                {
                    EventDispatcher.Instance.PostEvent(EventID.Quest, TypeQuest.collector1);
                }
                else if (typeItemDetail == TypeItemDetail.Legendary)
                {
                    EventDispatcher.Instance.PostEvent(EventID.Quest, TypeQuest.grandMaster1);

                }

            };
        }



    }

    /// <summary>
    /// Damage is shown at 80% and hp at 50%, matching DataControl's upgrade percentages; "f0"
    /// rounds, so damage 37 shows 29.6 as 30.
    /// </summary>
    public void SetItemData(string nameItem, Sprite icon, float damage, float hp, float hit, float rate, int[] cost, int id, TypeItem typeItem, TypeItemDetail typeItemDetail)
    {
        this.cost = cost;
        txtName.text = nameItem;
        imgIcon.sprite = icon;
        txtDamage.text = "Damage : <color=#DE0307FF>" + ((damage * 80) / 100).ToString("f0") + "</color>";
        txtHp.text =  "Hp : <color=#DE0307FF>" + ((hp * 50) / 100).ToString("f0") + "</color>";



        // Crit and rate are scaled per item kind as they are applied, and capped at 100; a crystal
        // with hit 300 shows 60%.
        if (typeItem == TypeItem.Crytal)
        {
            txtHit.text = "Crit : <color=#00FF34FF>" + Mathf.Min(hit * 20 / 100, 100) + "%</color>";
            txtRate.text = "Rate : <color=#00FF34FF>" + Mathf.Min(rate * 20 / 100, 100) + "%</color>";
        }
        else if(typeItem == TypeItem.Skin)
        {
            txtHit.text = "Crit : <color=#00FF34FF>" + Mathf.Min(hit, 100) + "%</color>";
            txtRate.text = "Rate : <color=#00FF34FF>" + Mathf.Min(rate, 100) + "%</color>";

        }
        else
        {
            txtHit.text = "Crit : <color=#00FF34FF>" + Mathf.Min(hit * 50 / 100, 100) + "%</color>";
            txtRate.text = "Rate : <color=#00FF34FF>" + Mathf.Min(rate, 100) + "%</color>";
        }
        txtGrade.text = typeItemDetail.ToString();

        // txtCost needs at least as many entries as cost, or this throws.
        for (int i = 0; i < cost.Length; i++)
        {
            txtCost[i].text = cost[i].ToString("n0");
        }

        // Every bind re-enables the coin button and resets its text colour.
        btnGem[1].interactable = true;
        txtCost[1].ChangeColor(Config.colorNormal);

        this.id = id;
        this.typeItem = typeItem;
        this.typeItemDetail = typeItemDetail;


        // Normal uses border 0 and Rare border 1; any other grade gets border 2.
        if (typeItemDetail == TypeItemDetail.Normal)
        {
            imgBorder.sprite = iconBorder[0];
        }
        else if (typeItemDetail == TypeItemDetail.Rare)
        {
            imgBorder.sprite = iconBorder[1];
        }
        else
        {
            imgBorder.sprite = iconBorder[2];
        }


    }


    /// <summary>
    /// Shows the given texts as they are, with no scaling, capping or markup added.
    /// </summary>
    public void SetItemData(string nameItem, Sprite icon, string damage, string hp, string hit, string rate, int[] cost, int id, TypeItem typeItem, TypeItemDetail typeItemDetail)
    {
        this.cost = cost;
        txtName.text = nameItem;
        imgIcon.sprite = icon;
        txtDamage.text = damage;
        txtHp.text = hp;
        txtHit.text = hit;
        txtRate.text = rate;
        txtGrade.text = typeItemDetail.ToString();

        for (int i = 0; i < cost.Length; i++)
        {
            txtCost[i].text = cost[i].ToString("n0");
        }

        btnGem[1].interactable = true;
        txtCost[1].ChangeColor(Config.colorNormal);

        this.id = id;
        this.typeItem = typeItem;
        this.typeItemDetail = typeItemDetail;


        if (typeItemDetail == TypeItemDetail.Normal)
        {
            imgBorder.sprite = iconBorder[0];
        }
        else if (typeItemDetail == TypeItemDetail.Rare)
        {
            imgBorder.sprite = iconBorder[1];
        }
        else
        {
            imgBorder.sprite = iconBorder[2];
        }

    }
}
