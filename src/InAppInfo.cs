/*
 * A single shop tile. SetData stores the price and amount and fills the labels. A negative cost
 * marks a tile paid for by a rewarded video; any other clicked tile opens the shop's confirm
 * dialog, whose callback runs Buy. Free and starter-pack tiles get no click listener here and are
 * paid out through BuySucess.
 */
using UnityEngine;
using UnityEngine.UI;
public class InAppInfo : MonoBehaviour
{
    public TypeInApp typeInApp;
    public Image img;
    public Button btnBuy;
    public Image icon;
    public Text txtCost;
    public Text txtDes;
    int cost;
    int value;

    void Start()
    {
        if (typeInApp != TypeInApp.free && typeInApp != TypeInApp.starterPack)
        {
            btnBuy.onClick.AddListener(OnClickBuy);
        }
    }

    void OnClickBuy()
    {
        SoundManager.Ins.PlayClipSingle(TypeClip.click);
        // A negative cost skips the confirm dialog and goes straight to a rewarded video.
        if (cost < 0)
        {
            API.Instance.ShowReward((complete) => CompleteVideo(complete));
            return;
        }
        CanvasMenu.Ins.shopUI.dialogBuy.SetActive(true);
        // The callback is replaced on each click, so the dialog confirms whichever tile was
        // clicked last.
        CanvasMenu.Ins.shopUI.callbackBuy = ()=>
        {
            Buy();
        };
    }
    void CompleteVideo(bool complete)
    {
        if(complete)
        {
            // Only a fully watched video pays the tile's value and opens the video dialog; a
            // skipped or failed one gives nothing.
            if (typeInApp == TypeInApp.coin)
                CanvasMenu.Ins.SaveDataCoin(value);
            else
                CanvasMenu.Ins.SaveDataGem(value);
            CanvasMenu.Ins.dialogVideo.SetActive(true);
        }
    }
    private void Buy()
    {
        bool isSuccess = false;
        if (typeInApp == TypeInApp.coin)
        {
            // Coin tiles are bought with gems: SaveDataGem(-cost) reports whether the gems could
            // be spent, coins are added only when it succeeds, and otherwise the gem top-up dialog
            // opens.
            isSuccess = CanvasMenu.Ins.SaveDataGem(-cost);
            if (!isSuccess)
            {
                CanvasMenu.Ins.shopUI.dialogBuyCoin.SetText(TypeCoin.Gem);
            }
            else
            {
                CanvasMenu.Ins.SaveDataCoin(value);
            }
        }
        if(isSuccess)
        {
            CanvasMenu.Ins.shopUI.LogSuccessfull();
        }
    }
    /// <summary>
    /// Runs when a real-money purchase completes. Free tiles grant their gem value. The starter
    /// pack hides its offer, stores DATASTARTERPACK, turns ads off, and grants 5000 coins, 30 gems
    /// and three rare items.
    /// </summary>
    public void BuySucess()
    {
        if (typeInApp == TypeInApp.free)
        {
            CanvasMenu.Ins.SaveDataGem(value);
            CanvasMenu.Ins.shopUI.LogSuccessfull();
            return;
        }
        if(typeInApp == TypeInApp.starterPack)
        {
            CanvasMenu.Ins.selectLevel.btnStarterPack.gameObject.SetActive(false);
            CanvasMenu.Ins.selectLevel.starterPackResultUI.gameObject.SetActive(true);
            CanvasMenu.Ins.selectLevel.starterpackUI.gameObject.SetActive(false);
            PlayerPrefs.SetInt("DATASTARTERPACK", 1);
            CanvasMenu.Ins.shopUI.LogSuccessfull();
            API.IsRemoveAds = true;
            API.Instance.HideBanner();
            CanvasMenu.Ins.SaveDataCoin(5000);
            CanvasMenu.Ins.SaveDataGem(30);
            CanvasMenu.Ins.AddItem(1, TypeItemDetail.Rare, 1);
            CanvasMenu.Ins.AddItem(1001, TypeItemDetail.Rare, 1);
            CanvasMenu.Ins.AddItem(2001, TypeItemDetail.Rare, 1);
        }
    }
    public void SetData(Sprite icon, float cost, int value)
    {
        // Cost is truncated for storage but the float is what gets shown, so a cost of 4.99
        // displays "4.99 USD" while the stored cost is 4.
        this.cost = (int)cost;
        this.value = value;
        img.sprite = icon;
        if (cost < 0)
        {
            txtDes.text = "+" + value;
            txtCost.text = "Free";
            return;
        }
        if(typeInApp == TypeInApp.starterPack)
        {
            txtCost.text = string.Empty + cost + " USD";
            return;
        }
        if (typeInApp == TypeInApp.free)
        {
            txtDes.text = "+" + value;
            txtCost.text = string.Empty + cost + " USD";
        }
        else if (typeInApp == TypeInApp.coin)
        {
            txtDes.text = "+" + value;
            txtCost.text = cost.ToString();
        }
        else
        if (typeInApp == TypeInApp.energy)
        {
            txtDes.text ="+"+ value;
            txtCost.text = cost.ToString();
        }
    }
}
