/*
 * Holds the item type, id, buy button and texts of one coin shop entry, all set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCoinItem : MonoBehaviour {
	public ShopItemType ItemType;
	public Button btnBuy;
	public Text txtValue;
	public Text txtMoney;
	public int id;
	void Start () {
	}
	public void Click () {
	}

	public void BuyComplete () {
	}

	public void BuyFailed () {
	}
}
