/*
 * Runs the shop popup. Enabling it pushes it onto the menu's popup stack and opens tab 0, and
 * closing it pops the stack. Each tab swaps its icon, posts UpdateUiShop with its id, and picks
 * which of four item grids shows. The buy dialog's Yes button runs whatever callbackBuy the caller
 * set, then hides the dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using extension;
using dorteDex;

public class Shop : MonoBehaviour {

	public Button btnClose;

	public GameObject[] parentGrid;
	//Tab shop
	public TabShopInfo[] tabShop;
	//Dialog buy
	public GameObject dialogBuy;
	public Button btnYes;
	public Button btnNo;
	public Image successfull;
	public Text txtsuccessfull;
	/// <summary>
	/// Must be set before Yes is pressed, since OnClickBuy invokes it directly.
	/// </summary>
	public UnityAction callbackBuy;
	public ShopSkillUI shopSkillUI;
	public DialogBuyCoin dialogBuyCoin;
	public GameObject txtWarningSkill;
	public GameObject introShop;

	public Transform detailItem;
	public Transform select;
	public void ShowDetailItem (ShopItemInfo shopItem) {
		detailItem.GetComponent<ShopItemInfo> ().SetItemData (shopItem.txtName.text, shopItem.imgIcon.sprite, shopItem.txtDamage.text, shopItem.txtHp.text, shopItem.txtHit.text, shopItem.txtRate.text, shopItem.cost,shopItem.id, shopItem.typeItem, shopItem.typeItemDetail);
	}
	void OnEnable () {
		CanvasMenu.Ins.listPopup.Push (gameObject);
		OnClickTab (0,false);
		// The shop intro shows only while "IntroStart" holds 2.
		if(PlayerPrefs.GetInt("IntroStart",0) == 2){
			introShop.SetActive(true);
		}else{
			introShop.SetActive(false);
		}
	}

	public void WarningSkill () {
		
			txtWarningSkill.SetActive (true);
	}

	public void LogSuccessfull () {
		// Stops running tweens so a repeated call restarts the fade from Config.colorFade and
		// doesn't overlap the last one.
		successfull.DOKill ();
		successfull.ChangeColor (Config.colorFade);
		successfull.DOFade (1, 0.3f).OnComplete (() => {
			successfull.DOFade (0, 1);
		});
		txtsuccessfull.DOKill ();
		txtsuccessfull.ChangeColor (Config.colorFade);
		txtsuccessfull.DOFade (1, 1).OnComplete (() => {
			txtsuccessfull.DOFade (0, 1);
		});
	}
	void OnDisable () {
	}
	void Start () {
		
		btnClose.onClick.AddListener (() => {
			Extension.AnimateBtn (btnClose, () => {
				gameObject.SetActive (false);
				CanvasMenu.Ins.listPopup.Pop ();
			});

		});
		for (int i = 0; i < tabShop.Length; i++) {
			int temp = i;
			tabShop [i].btn.onClick.AddListener (() => { OnClickTab (temp); });
		}

		btnYes.onClick.AddListener (() => {
			Extension.AnimateBtn (btnYes, OnClickBuy);
		});
		btnNo.onClick.AddListener (() => {
			Extension.AnimateBtn (btnNo, () => {
				dialogBuy.SetActive (false);

			});
		});
	}
	private void OnClickBuy () {
		callbackBuy.Invoke ();
		dialogBuy.SetActive (false);
	}

	public void OnClickTab (int i, bool isSound = true) {
		if (isSound) {
			SoundManager.Ins.PlayClipSingle(TypeClip.click, 1);
		}
		tabShop [i].Select ();
		for (int j = 0; j < tabShop.Length; j++) {
			if (i != j) {
				tabShop [j].UnSelect ();
			}
		}
		// Tab 0 shows grid 0, tab 4 shows grid 2, tab 5 shows grid 3, and every other tab uses
		// grid 1, so parentGrid needs four entries.
		if (i == 0) {
			parentGrid [0].SetActive (true);
			parentGrid [1].SetActive (false);
			parentGrid [2].SetActive (false);
			parentGrid [3].SetActive (false);

		}
		else if (i == 4) {
			parentGrid [0].SetActive (false);
			parentGrid [1].SetActive (false);
			parentGrid [2].SetActive (true);
			parentGrid [3].SetActive (false);
		}else if (i == 5) {
			parentGrid [0].SetActive (false);
			parentGrid [1].SetActive (false);
			parentGrid [2].SetActive (false);
			parentGrid [3].SetActive (true);
		}else {
			parentGrid [0].SetActive (false);
			parentGrid [1].SetActive (true);
			parentGrid [2].SetActive (false);
			parentGrid [3].SetActive (false);
		}
	}

}
[System.Serializable]
public class TabShopInfo {
	public int id;
	public Button btn;
	public Image img;
	public Sprite normalIcon;
	public Sprite selectIcon;
	/// <summary>
	/// Posts the tab id before swapping the icon. SetNativeSize resizes the image to each sprite.
	/// </summary>
	public void Select () {
		EventDispatcher.Instance.PostEvent (EventID.UpdateUiShop, id);
		img.sprite = selectIcon;
		img.SetNativeSize ();

	}
	public void UnSelect () {
		img.sprite = normalIcon;
		img.SetNativeSize ();
	}
}
