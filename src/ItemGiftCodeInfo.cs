/*
 * Shows one reward cell: the icon is sized to its sprite, and the "+value" text is hidden when the
 * value is below 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemGiftCodeInfo : MonoBehaviour {
	public Image imgBg;
	public Image imgItem; 
	public Text txtValue;
	public void Init(Sprite icon,Sprite bg,int value) {
		imgBg.sprite = bg;
		imgItem.sprite=icon;
		imgItem.SetNativeSize();
		txtValue.gameObject.SetActive(value>=1);
		txtValue.text = "+"+value;
	}
}
