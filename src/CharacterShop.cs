/*
 * Runs the hero shop screen. Start fills each hero slot's name, saved level and click listener.
 * Selecting a hero loads its saved progress and fills the stat texts, prices, skill icons and lock
 * state; on enable this is the hero stored under "DataHeroEquip". Buying with coins or gems takes
 * the price through CanvasMenu, marks the hero unlocked in its save file and refreshes the buttons
 * via LoadDataBuy. The heroInfo field is set by selection and read by the buy, equip and Update
 * handlers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using extension;

public class CharacterShop : MonoBehaviour {
	public Text txtNameHero, txtDamage, txtHp, txtCritHit, txtCritRate;
	public Text txtCoin, txtGem;
	public Text txtLevel;
	public GameObject infoLock;


	public Button btnBuy, btnBuyGem, btnEquip;
	public ETCButton[] eTCButtonSkill;
	public CharacterShopInfo[] characterShopInfo;

	public GameObject skillInfo;
	public Text txtSkillInfo;

	/// <summary>
	/// Selected hero. It is set in OnEnable, Start and OnClickHero before any buy, equip or Update
	/// code reads it.
	/// </summary>
	private HeroInfo heroInfo;

	/// <summary>
	/// Slot index that OnClickHero sets to hero type minus one, so slots are expected in hero-type
	/// order starting at type 1.
	/// </summary>
	private int currentChar = 0;
	void OnEnable () {
		heroInfo = DataControl.Ins.dataHero.FindHero (characterShopInfo[currentChar].heroType);
		// Puts each skill icon on the image and on both the normal and pressed sprites, so the
		// button looks the same when held. The hero needs at least as many skills as there are
		// buttons.
		for (int i = 0; i < eTCButtonSkill.Length; i++) {
			eTCButtonSkill [i].GetComponent<Image> ().sprite = heroInfo.dataSkill.listSkill [i].icon;
			eTCButtonSkill [i].normalSprite = heroInfo.dataSkill.listSkill [i].icon;
			eTCButtonSkill [i].pressedSprite = heroInfo.dataSkill.listSkill [i].icon;
		}

		// Selects the saved equipped hero with no click sound, or hero type 1 when nothing is
		// stored.
		OnClickHero ((HeroType)PlayerPrefs.GetInt ("DataHeroEquip", 1), false);
	}
	
	void Start () {

		for (int i = 0; i < characterShopInfo.Length; i++) {
			HeroInfo info = DataControl.Ins.dataHero.FindHero (characterShopInfo[i].heroType);
			HeroInfo2 info2 = null;
			characterShopInfo [i].txtHero.text = info.nameHero;
			// Reads this hero's saved progress into a local that is used only for the slot's level
			// label, which stays hidden until the hero is unlocked.
			Utils.LoadGameData (info.fileDataHero, ref info2);
			characterShopInfo [i].txtLevel.gameObject.SetActive (info2.isUnlock);
			characterShopInfo [i].txtLevel.text = "Level " + info2.currentLevel;
			// Copies the type into a local so each listener keeps its own slot's value and not the
			// loop variable.
			HeroType temp = characterShopInfo [i].heroType;
			characterShopInfo [i].btnHero.onClick.AddListener (() => { OnClickHero (temp); });
		}
		btnEquip.onClick.AddListener (() => {
			Extension.AnimateBtn (btnEquip, OnClickEquip);
		});
		btnBuy.onClick.AddListener (() => {
			Extension.AnimateBtn (btnBuy, OnClickBuy);
		});
		btnBuyGem.onClick.AddListener (() => {
			Extension.AnimateBtn (btnBuyGem, OnClickBuyGem);
		});

		heroInfo = DataControl.Ins.dataHero.FindHero (characterShopInfo[currentChar].heroType);
		for (int i = 0; i < eTCButtonSkill.Length; i++) {
			eTCButtonSkill [i].GetComponent<Image> ().sprite = heroInfo.dataSkill.listSkill [i].icon;
			eTCButtonSkill [i].normalSprite = heroInfo.dataSkill.listSkill [i].icon;
			eTCButtonSkill [i].pressedSprite = heroInfo.dataSkill.listSkill [i].icon;
		}
	}
	private void OnClickBuy () {
		// The price goes in negated. A false result stops the purchase and opens the buy dialog
		// with argument 0; the gem path below uses 1.
		bool isBuy = CanvasMenu.Ins.SaveDataCoin (-heroInfo.coin, true);
		if (!isBuy) {
			CanvasMenu.Ins.shopUI.dialogBuyCoin.SetText (0);
			return;
		}
		// Reloads the save before setting the flag, so the stored level and other fields are kept
		// when it is written back.
		Utils.LoadGameData (heroInfo.fileDataHero, ref heroInfo.heroInfo2);
		heroInfo.heroInfo2.isUnlock = true;
		Utils.SaveData (heroInfo.fileDataHero, heroInfo.heroInfo2);
		LoadDataBuy ();
	}
	private void OnClickBuyGem () {
		bool isBuy = CanvasMenu.Ins.SaveDataGem (-heroInfo.gem, true);
		if (!isBuy) {
			CanvasMenu.Ins.shopUI.dialogBuyCoin.SetText (1);
			return;
		}
		Utils.LoadGameData (heroInfo.fileDataHero, ref heroInfo.heroInfo2);
		heroInfo.heroInfo2.isUnlock = true;
		Utils.SaveData (heroInfo.fileDataHero, heroInfo.heroInfo2);
		LoadDataBuy ();
	}
	private void LoadDataBuy () {
		if (!heroInfo.heroInfo2.isUnlock) {
			txtCoin.gameObject.SetActive (true);
			txtGem.gameObject.SetActive (true);
			btnBuy.gameObject.SetActive (true);
			// The gem button shows only for heroes with a nonzero gem price.
			btnBuyGem.gameObject.SetActive (heroInfo.gem == 0 ? false : true);
			btnEquip.gameObject.SetActive (false);
		} else {
			txtCoin.gameObject.SetActive (false);
			txtGem.gameObject.SetActive (false);
			btnBuy.gameObject.SetActive (false);
			btnBuyGem.gameObject.SetActive (false);
			btnEquip.gameObject.SetActive (true);
		}
		// Equip is disabled when this hero is already the one set in MapControl.
		btnEquip.interactable = MapControl.Ins.heroType != heroInfo.heroType;
		if (heroInfo.heroInfo2.isUnlock) {
			infoLock.SetActive (false);
		} else {
			infoLock.SetActive (true);
		}
	}
	private void OnClickEquip () {
		MapControl.Ins.heroType = heroInfo.heroType;
		// The type was just assigned, so this disables the button.
		btnEquip.interactable = MapControl.Ins.heroType != heroInfo.heroType;
		CanvasMenu.Ins.selectLevel.LoadDataHero ();
		CanvasMenu.Ins.selectLevel.MissionTargetUI.LoadDataEquipted ();
		CanvasMenu.Ins.selectLevel.MissionTargetUI.LoadDataSkill ();
		// Saves under the same key that OnEnable reads.
		PlayerPrefs.SetInt ("DataHeroEquip", (int)heroInfo.heroType);
		CanvasMenu.Ins.equip.LoadDataHero (true);
		CanvasMenu.Ins.equip.equipSkill.LoadData ();
		CanvasMenu.Ins.equip.equipStatic.LoadData ();
		CanvasMenu.Ins.equip.equipStatic.gridSlotUI.Init (true);
		CanvasMenu.Ins.selectLevel.MissionTargetUI.LoadDataHero ();
	}
	/// <summary>
	/// Checks the five skill buttons in order each frame. The first one held shows its skill's
	/// description, and the panel hides when none is held. This needs at least five skills.
	/// </summary>
	void Update () {
		if (ETCInput.GetButton ("Skill1")) {
			skillInfo.SetActive (true);
			txtSkillInfo.text = heroInfo.dataSkill.listSkill [0].descript;
		} else if (ETCInput.GetButton ("Skill2")) {
			skillInfo.SetActive (true);
			txtSkillInfo.text = heroInfo.dataSkill.listSkill [1].descript;
		} else if (ETCInput.GetButton ("Skill3")) {
			skillInfo.SetActive (true);
			txtSkillInfo.text = heroInfo.dataSkill.listSkill [2].descript;
		} else if (ETCInput.GetButton ("Skill4")) {
			skillInfo.SetActive (true);
			txtSkillInfo.text = heroInfo.dataSkill.listSkill [3].descript;
		} else if (ETCInput.GetButton ("Skill5")) {
			skillInfo.SetActive (true);
			txtSkillInfo.text = heroInfo.dataSkill.listSkill [4].descript;
		} else {
			skillInfo.SetActive (false);
		}
	}
	private void OnClickHero (HeroType heroType, bool isSound = true) {
		if (isSound) {
			SoundManager.Ins.PlayClipSingle(TypeClip.click, 1);
		}
		// Hero types count from 1, so type 3 selects slot index 2.
		int index = (int)heroType - 1;
		currentChar = index;
		for (int i = 0; i < characterShopInfo.Length; i++) {
			characterShopInfo [i].ani.SetActive (characterShopInfo [i].heroType == heroType);
		}

		heroInfo = DataControl.Ins.dataHero.FindHero (heroType);
		Utils.LoadGameData (heroInfo.fileDataHero, ref heroInfo.heroInfo2);
		txtNameHero.text = heroInfo.nameHero;
		// GameManager derives each stat from the saved level and the hero's base value. Crit and
		// rate are capped at 100 and shown with one decimal place.
		txtDamage.text = "Damage : <color=#DE0307FF>" + GameManager.GetDamage (heroInfo.heroInfo2.currentLevel, heroInfo.attackStart).ToString ("f0") + "</color>";
		txtHp.text = "Hp : <color=#DE0307FF>" + GameManager.GetHp (heroInfo.heroInfo2.currentLevel, heroInfo.hpStart).ToString ("f0") + "</color>";
		txtCritHit.text = "Crit : <color=#00FF34FF>" + Mathf.Min (GameManager.GetCritHit (heroInfo.heroInfo2.currentLevel, heroInfo.critHitStart), 100f).ToString ("f1") + "%</color>";
		txtCritRate.text = "Rate : <color=#00FF34FF>" + Mathf.Min (GameManager.GetCritRate (heroInfo.heroInfo2.currentLevel, heroInfo.critRateStart), 100f).ToString ("f1") + "%</color>";
		// "n0" adds group separators and no decimals, so 12500 shows as 12,500 in an English
		// culture.
		txtCoin.text = heroInfo.coin.ToString ("n0");
		txtGem.text = heroInfo.gem.ToString ("n0");
		txtGem.transform.parent.gameObject.SetActive (heroInfo.gem == 0 ? false : true);
		btnBuyGem.gameObject.SetActive (heroInfo.gem == 0 ? false : true);
		for (int i = 0; i < eTCButtonSkill.Length; i++) {
			eTCButtonSkill [i].GetComponent<Image> ().sprite = heroInfo.dataSkill.listSkill [i].icon;
			eTCButtonSkill [i].normalSprite = heroInfo.dataSkill.listSkill [i].icon;
			eTCButtonSkill [i].pressedSprite = heroInfo.dataSkill.listSkill [i].icon;
		}
		LoadDataBuy ();
		btnEquip.interactable = MapControl.Ins.heroType != heroInfo.heroType;
		for (int i = 0; i < characterShopInfo.Length; i++) {
			if (i == index) {
				characterShopInfo [i].goSelect.SetActive (true);
			} else {
				characterShopInfo [i].goSelect.SetActive (false);
			}
		}
		DataListMap dataListMap = null;
		// Map progress gives the last mission reached, which is compared with the hero's unlock
		// level.
		Utils.LoadGameData ("DataMap.json", ref dataListMap);
		int currentMission = dataListMap.FindMissionLast ();
		// The coin button stays disabled, with its label at half alpha, until the mission after
		// the last one reached meets levelToUnlock. For example, with levelToUnlock 12 and last
		// mission 10, 11 < 12, so the button stays disabled.
		if (currentMission + 1 < heroInfo.levelToUnlock) {
			btnBuy.interactable = false;
			btnBuy.transform.GetChild (0).GetComponent<Text> ().ChangeColor (new Color (1f, 1f, 1f, 0.5019608f));
			infoLock.SetActive (true);
		} else {
			btnBuy.interactable = true;
			btnBuy.transform.GetChild (0).GetComponent<Text> ().ChangeColor (new Color (1f, 1f, 1f, 1f));
			infoLock.SetActive (true);
		}
		// Only the unlock flag decides the final state of the lock overlay, overriding both
		// branches above.
		if (heroInfo.heroInfo2.isUnlock) {
			infoLock.SetActive (false);
		} else {
			infoLock.SetActive (true);
		}
		// Splits the flat level into stage and mission, ten missions per stage. Level 12 gives
		// stage 11/10 = 1 and mission 12 - 10 = 2, shown as "2-2". Level 10 gives "1-10".
		int stage = (heroInfo.levelToUnlock - 1) / 10;
		int mission = heroInfo.levelToUnlock - stage * 10;
		txtLevel.text = "Pass mission " + (stage + 1) + "-" + mission + " to unlock ";
	}
}

/// <summary>
/// One hero slot in the shop list, filled in from the inspector.
/// </summary>
[System.Serializable]
public class CharacterShopInfo {
	public Button btnHero;
	public HeroType heroType;
	public GameObject ani;
	public Text txtHero, txtLevel;
	public GameObject goSelect;
}
