/*
 * Shows one skill slot with an icon, or hides it, and records whether the slot is filled in isSet.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSkillUI : MonoBehaviour {
	public Image imgIcon;
	public GameObject go;
	[HideInInspector]
	public bool isSet = false;
	public void SetData (string nameItem, Sprite icon) {
		isSet = true;
		go.SetActive (true);
		imgIcon.sprite = icon;
	}
	public void SetEmpty () {
		isSet = false;
		go.SetActive (false);
	}
}
