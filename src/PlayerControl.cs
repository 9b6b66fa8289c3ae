/*
 * Drives one hero character, either the local player, an enemy copy (isEnemy) or an AI copy
 * (isAI), which take their stats from a playerMain reached through PlayerAI or PlayerAIAutoAtk.
 * LoadDataHero builds the player's stats from saved hero data, equipped items and one-run skill
 * purchases. StartAppear plays the intro animation and then unlocks Update, which moves the
 * character and times looping skills. NormalAttack and UseSkill set attack values and animations,
 * and State_Complete resets the combo when an attack animation ends. Damage arrives through
 * OnTriggerEnter2D into TakeDamage, which drives hurt flashes, shocks, death, revives and game
 * over, while AddEXP and SaveExp turn earned experience into saved levels.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using Spine.Unity.Modules;
using Spine;
using dorteDex;

public class PlayerControl : BaseCharacterController
{
	public HeroType heroType;
	public int level { get; set; }
	public bool isEnemy;
	public bool isAI;
	[SpineSkin]
	public string[] skinPlayer;
	[SpineAnimation]
	public string aniNormal;
	[SpineAnimation]
	public string aniMove;
	[SpineAnimation]
	public string[] atk;
	/// <summary>
	/// Effective walking speed used by Movement; UpdateSpeed derives it from moveSpeed, and enemy
	/// copies get 35% of their playerMain's value in SetLayer.
	/// </summary>
	public float moveSpeed2;
	public TypeItemDetail typeItemDetail;
    public SkillTypeToString[] aniSkill;
	[SpineAnimation]
	public string aniDie;
	[SpineAnimation]
	public string aniStart;
	[SpineEvent]
	public string eventStart;
	[SpineEvent]
	public string eventEnd;
	[SpineEvent]
	public string eventCall;
	[SpineEvent]
	public string eventMove;
	[SpineEvent]
	public string eventMoveEnd;
	public bool isUsingSkill2 { get; set; }
	public bool isCantMoveAttack { get; set; }
	public Transform[] posCallEffectSkill;
	public Transform posHeal;
	public LayerMask layerGround;
	public float bonusAttack;

	protected float attackStart;
	public bool canAddBlood;
	protected bool canFlip;
	protected bool isSkillLoop;
	protected float	timeLastCombo = 0.3f;
	protected float	timeLastAttack;
	protected float	timeDurationSkill;
	protected float	timeCountDownSkillLoop;
	public bool isProtect;
	public bool isProtectByItem;
	protected bool isReflect;
	protected SkeletonGhost skeletonGhost;
	public float nextExp { get; set; }
	public MeshRenderer mesh;
	public Shader[] shader;
	public float speedBonus;

	public Collider2D boxCollision;
	public Collider2D boxTrigger;
	public GameObject[] listObjectSkill;
	public GameObject[] triggerAtt;
	public GameObject shieldItem;
	public GameObject buffDamageItem;
	public ParticleSystem hpItem;
	public Transform posFollow;
    public GameObject stock;
    public List<Skill> listSkillHero{ get; set; }
	private PlayerAI playerAiTemp;
	/// <summary>
	/// Lazily caches the PlayerAI component on first access, so enemy setup can read its playerMain
	/// without a lookup every call.
	/// </summary>
	private PlayerAI playerAi {
		get {
			if (playerAiTemp == null) {
				playerAiTemp = GetComponent<PlayerAI>();
			}
			return playerAiTemp;
		}
	}

	private PlayerAIAutoAtk playerAiAutoTemp;
	private PlayerAIAutoAtk playerAiAuto {
		get {
			if (playerAiAutoTemp == null) {
				playerAiAutoTemp = GetComponent<PlayerAIAutoAtk>();
			}
			return playerAiAutoTemp;
		}
	}
	private _2dxFX_Clipping clippingHeal;
    public Sprite iconAtk { get; set; }
    public Sprite iconDash { get; set; }
    public HeroInfo dataHero { get; set; }
    public int coinCollect { get; set; }
	/// <summary>
	/// Length of the aniStart animation in seconds, read in Start for the player only; StartAppear
	/// waits this long before switching to the idle loop.
	/// </summary>
	private float durationAniStart;
	/// <summary>
	/// Stays false from OnEnable until the StartAppear delay ends, and Update does nothing while it
	/// is false.
	/// </summary>
	private bool canChangeAni;
	int maxComboAttack;
	private bool usingTimeControl;
	private bool usingFixedDamage;
	private bool usingDefIncrease;
	private bool usingReverseDamage;
	private bool usingPowerFull;
	/// <summary>
	/// Item effect flags, one per index: 0 gives normal attacks a 46% shock chance, 1 cuts skill
	/// cooldowns by 15%, 2 adds 10% to normal attack damage, and 3 and 4 each cut non-skill damage
	/// taken by 15%. LoadDataHero sets at most one of them from the first equipped slot.
	/// </summary>
	[HideInInspector]
	public bool[] usingEffect;
    private bool isPlayAudioRun;
	public bool isCatching;
	public ParticleSystem parHeal;
	[ContextMenu("Update Speed")]
	public void UpdateSpeed(){
		moveSpeed2 = moveSpeed + moveSpeed * decreaseSpeed / 100f;
	}

	protected override void Start(){
        ani = GetComponentInChildren<SkeletonAnimation>();
        skeletonGhost = GetComponentInChildren<SkeletonGhost>();
		base.Start();
		// Only the player needs the intro length and the LevelUp listener; each LevelUp event
		// passes its payload as a float into AddEXP.
		if (!isEnemy && !isAI) {
			durationAniStart = ani.state.Data.skeletonData.FindAnimation (aniStart).duration;
			dorteDex.EventDispatcher.Instance.RegisterListener (EventID.LevelUp, (a) => {
				AddEXP ((float)a);
			});
		}
		ani.state.Start += State_Start;
	}
	public EnemyControl enemyKill;
	private float currHpBackup;
	bool isShowFull;

	public void SetLayer(){
		if (isEnemy) {
			// Enemy copies get their own health bar object spawned as a child just below their
			// position; its clipping component is then kept at currentHP / hp, so a full bar
			// starts at 1.
			GameObject temp = GameManager.Ins.prefabControl.posPlayer.Spawn (transform.position + new Vector3(0f,-0.23f,0f));
			temp.transform.parent = transform;
			// Enemy copies use 35% of the player's hp, attack and speed: a player with 2000 hp
			// gives an enemy copy 700.
			hp = playerAi.playerMain.hp * 0.35f;
			currentHP = hp;
			clippingHeal = temp.GetComponent<_2dxFX_Clipping>();
			clippingHeal._ClipRight = currentHP/hp;
			attackStart = playerAi.playerMain.attackStart * 0.35f;
			SetSkin (skinPlayer [playerAi.playerMain.skillIndex]);
			moveSpeed2 = playerAi.playerMain.moveSpeed2 * 0.35f;
		}
	}

	public void InitAI(){
		// AI copies use half of their playerMain's hp and attack, and the same skin index.
		hp = playerAiAuto.playerMain.hp * 0.5f;
		currentHP = hp;
		attackStart = playerAiAuto.playerMain.attackStart * 0.5f;
		SetSkin (skinPlayer [playerAiAuto.playerMain.skillIndex]);
	}

	public override void FlipCharacter(bool isFlip = false){
		if (!isEnemy) {
			base.FlipCharacter (isFlip);
		}else{
			// Only reacts when the facing actually changes; while flipped the health bar child
			// gets an x scale of -1, and 1 otherwise, so its clipping keeps the same direction as
			// the body rotates.
			if (isFlip != isFlipChar) {
				isFlipChar = isFlip;
				if (isFlip) {
					transform.localRotation = Config.flipCharacter;
					clippingHeal.transform.localScale = new Vector3 (-1f, 1f, 1f);
				} else {
					transform.localRotation = Quaternion.identity;
					clippingHeal.transform.localScale = new Vector3 (1f, 1f, 1f);
				}
			}
		}
	}

	protected virtual void State_Start (TrackEntry trackEntry)
	{
	}

	public void StartAppear(){
		// Resets the run's coin and experience counters; totalExp is cleared only here, so
		// experience from AddEXP builds up until the next appearance.
		coinCollect = 0;
		shieldItem.SetActive (false);
		SetAnimation (aniStart, false, false, 0.1f);
		totalExp = 0;
		// After the intro animation ends, the character may change animations again, starts its
		// idle loop and puts the game into the playing state.
		extension.Extension.StartDelayMethod (this, durationAniStart, () => {
			canChangeAni = true;
			ani.state.SetAnimation(0,aniNormal,true);
			currentAnimation = aniNormal;
			GameManager.Ins.gameState = GameState.playing;
		});
	}

	protected override void OnEnable(){
		// Runs on every enable, including the off/on toggle in ReSpawn, and clears every action
		// and status flag so nothing carries over from the previous life.
		canChangeAni = false;
		base.OnEnable ();
		// shader[1] is the normal look; AnimateHurt briefly swaps in shader[0] and then restores
		// this one.
		for(int i = 0;i<mesh.materials.Length;i++){
			mesh.materials[i].shader = shader[1];
		}
		canFlip = true;
		isCantMoveAttack = true;
		isDead = false;
		isDamage = false;
		isShock = false;
		isShocked = false;
		isCatching = false;
		isAttacking = false;
		isSkill = false;
		isDash = false;
		isProtect = false;
		CancelInvoke ("ResetProtect");
		// A fresh enable allows the revive offer in Die to appear again.
		CanvasGamePlay.Ins.popupControl.goMoreLive.GetComponent<UIMoreLive> ().isRevied = false;
		if (isEnemy) {
			hp = playerAi.playerMain.hp * 0.35f;
			currentHP = hp;
		}else if(isAI){
			hp = playerAiAuto.playerMain.hp * 0.5f;
			currentHP = hp;
			maxComboAttack = playerAiAuto.playerMain.maxComboAttack;
			maxSkill = playerAiAuto.playerMain.maxSkill;
			typeItemDetail = playerAiAuto.playerMain.typeItemDetail;
			// Test mode gives AI copies the full combo, all skills and Legendary rarity.
			if (GameManager.Ins.isTest) {
				maxComboAttack = 5;
				maxSkill = 5;
				typeItemDetail = TypeItemDetail.Legendary;
			}
		}
        stock.SetActive(false);
	}
    public int skillIndex { get; set; }
    public bool usingBleedEffect { get; set; }
    public int maxSkill { get; set; }
	public void LoadDataHero(){
        skillIndex = 0;
        // The six SkillNuse keys are read into flags before the loop further down sets them all
        // back to 0; reversing that order would turn every purchased one-run skill off before it
        // is used. A value of 2 marks a skill chosen for this run.
        usingEffect = new bool[5];
        usingTimeControl = PlayerPrefs.GetInt("Skill1use",0) == 2;
		usingFixedDamage = PlayerPrefs.GetInt("Skill2use", 0) == 2;
		usingBleedEffect = PlayerPrefs.GetInt("Skill3use", 0) == 2;
		usingDefIncrease = PlayerPrefs.GetInt("Skill4use", 0) == 2;
		usingReverseDamage = PlayerPrefs.GetInt("Skill5use", 0) == 2;
		usingPowerFull = PlayerPrefs.GetInt("Skill6use", 0) == 2;

		// Hides all three skill icons, then fills them in skill order: each chosen skill takes the
		// first slot still hidden, so skills 2 and 5 chosen would fill slots 0 and 1.
		for(int i = 0; i <3;i++){
			GameManager.Ins.inputControl.imgSkill[i].gameObject.SetActive(false);
		}
		for(int i = 0; i <6;i++){
			for(int j = 0; j <3;j++){
				if(PlayerPrefs.GetInt("Skill"+(i+1)+"use", 0)!=2)
					continue;
				if(GameManager.Ins.inputControl.imgSkill[j].gameObject.activeInHierarchy)
					continue;
				GameManager.Ins.inputControl.imgSkill[j].gameObject.SetActive(true);
				GameManager.Ins.inputControl.imgSkill[j].sprite = DataControl.Ins.dataItem.listSkillItem[i].icon;
				break;
			}
		}
		//after create set - off buy skill item
		for(int i = 0; i <6;i++){
			if(PlayerPrefs.GetInt("Skill"+(i+1)+"use", 0)!=2)
				continue;
			PlayerPrefs.SetInt("Skill"+(i+1)+"buy", 0);
		}
		//reset for next game
		for(int i = 0; i <6;i++){
			PlayerPrefs.SetInt("Skill"+(i+1)+"use", 0);
		}
		SetSkin(skinPlayer[0]);
		dataHero = DataControl.Ins.LoadDataHero (heroType);
        iconAtk = dataHero.dataSkill.iconAtk;
        iconDash = dataHero.dataSkill.iconDash;
        listSkillHero = dataHero.dataSkill.listSkill;
		// Setting usedTime to minus the cooldown makes every skill usable at once, because
		// UseSkill checks usedTime + timeCoolDown against Time.time.
		for (int i = 0; i < dataHero.dataSkill.listSkill.Count; i++) {
			dataHero.dataSkill.listSkill [i].usedTime = 0f;
			dataHero.dataSkill.listSkill [i].usedTimeBoss2 = 0;
            dataHero.dataSkill.listSkill [i].usedTime -= dataHero.dataSkill.listSkill [i].dataLevel.timeCoolDown;
		}

		// Loads the saved hero progress and the item upgrade data from their files; all stat
		// bonuses below are summed from the equipped slots that are set and whose item is found in
		// both tables.
		extension.Utils.LoadGameData (dataHero.fileDataHero, ref dataHero.heroInfo2, "pass");
		HeroInfo2 myHeroInfo = dataHero.heroInfo2;
		if (myHeroInfo != null) {
			int countSlot = myHeroInfo.slotItems.Length;
			float hpUp = 0f;
			float damageUp = 0f;
			float critHitUp = 0f;
			float critRateUp = 0f;
			DataItem2 dataItem2 = null;
			extension.Utils.LoadGameData("DataItem.json", ref dataItem2, "pass");
			for (int i = 0; i < countSlot; i++) {
				if (myHeroInfo.slotItems [i].isSet) {
					//item upgrade
					DataItemInfo2 itemInfo2 = dataItem2.FindItem (myHeroInfo.slotItems [i].id);
					if (itemInfo2 != null) {
						//item detail
						ItemInfo itemInfo = DataControl.Ins.dataItem.FindItem (itemInfo2.id2, itemInfo2.typeItem, itemInfo2.typeItemDetail);
						if (itemInfo != null) {
							//add more stats for hero
							damageUp += DataControl.Ins.GetDamageUpgrade (itemInfo2.typeItem, itemInfo, itemInfo2.level);
							hpUp += DataControl.Ins.GetHpUpgrade (itemInfo2.typeItem, itemInfo, itemInfo2.level);
							critHitUp += DataControl.Ins.GetHitUpgrade (itemInfo2.typeItem, itemInfo, itemInfo2.level);
							critRateUp += DataControl.Ins.GetRateUpgrade (itemInfo2.typeItem, itemInfo, itemInfo2.level);
							// Only the first slot decides the skin, the rarity used for combo
							// steps 4 and 5, and the item effect. Unless that item is a crystal or
							// skin, exactly usingEffect[idEffect - 1] becomes true: idEffect 3
							// enables index 2, and idEffect 0 leaves all five off.
							if(i == 0){
								skillIndex = (int)itemInfo.skin;
								SetSkin(skinPlayer[(int)itemInfo.skin]);
								typeItemDetail = itemInfo.typeItemDetail;
								if(itemInfo.typeItem != TypeItem.Crytal && itemInfo.typeItem != TypeItem.Skin){
									for(int j = 0; j < usingEffect.Length;j++){//unuse all effect and use only skill in item helmet
										if(j == (itemInfo.idEffect - 1))
											usingEffect[j] = true;
										else
											usingEffect[j] = false;
									}
								}
							}
						}
					}
				}
			}
			// Until the first death sets IntroStart to 1, the hero runs at a fixed level instead
			// of the saved one.
			if (PlayerPrefs.GetInt ("IntroStart", 0) != 0) {
				level = myHeroInfo.currentLevel;
			} else {
				level = 39;
			}			
			GameManager.Ins.uiGamePlay.UpdateHero (dataHero.iconHero, dataHero.nameHero);
			// HP and damage are computed from heroInfo2.currentLevel, while crit values and
			// maxSkill use level, which can differ during the intro run.
			hp = GameManager.GetHp (dataHero.heroInfo2.currentLevel, dataHero.hpStart) + hpUp;
			if (usingDefIncrease) {
				hp = hp + 500;
			}
			currentHP = hp;
			GameManager.Ins.uiGamePlay.UpdateHp (currentHP, hp);
			attackStart = GameManager.GetDamage (dataHero.heroInfo2.currentLevel, dataHero.attackStart) + damageUp;
			nextExp = DataControl.Ins.GetNextExp (level);
			exp = myHeroInfo.exp;
			critRate = GameManager.GetCritRate (level, dataHero.critRateStart) + critRateUp;
			critHit = GameManager.GetCritHit (level, dataHero.critHitStart) + critHitUp;
			maxComboAttack = 5;
			// maxSkill comes from the unlock levels of skills 2, 3 and 4, so listSkill needs at
			// least five entries. With unlocks 10, 15 and 25 and level 20, the level passes skill
			// 3's unlock but not skill 4's, giving 4.
			if (level >= dataHero.dataSkill.listSkill [4].levelUnlock) {
				maxSkill = 5;
			} else if (level >= dataHero.dataSkill.listSkill [3].levelUnlock) {
				maxSkill = 4;
			} else if (level >= dataHero.dataSkill.listSkill [2].levelUnlock) {
				maxSkill = 3;
			} else {
				maxSkill = 2;
			}
			// The intro run and test mode both force the full combo and Legendary rarity; test
			// mode also opens all five skills.
			if (PlayerPrefs.GetInt ("IntroStart", 0) == 0) {
				maxComboAttack = 5;
				typeItemDetail = TypeItemDetail.Legendary;
			}
			if (GameManager.Ins.isTest) {
				maxComboAttack = 5;
				maxSkill = 5;
				typeItemDetail = TypeItemDetail.Legendary;
			}
		}
	}
    public float timerAtk { get; set; }
    public bool isDash;
    public Vector2 velocityDash;
    protected override void State_Complete (TrackEntry trackEntry)
	{
		// atk must hold at least five names. When any attack animation ends, movement and flipping
		// come back, the combo count returns to 0, and delayReset records whether the last
		// finished hit was the fifth one.
		if (trackEntry.animation.name == (atk [0]) || trackEntry.animation.name == (atk [1]) || trackEntry.animation.name == (atk [2]) || trackEntry.animation.name == (atk [3])  || trackEntry.animation.name == (atk [4])) {
			timerAtk = Time.time;
            isCantMoveAttack = true;
			isAttacking = false;
			canFlip = true;
			delayReset = (trackEntry.animation.name == (atk [4]));
			countAttack = 0;
		}else if(trackEntry.animation.name == (aniDash)){
            isAttacking = false;
            canFlip = true;
			if(!isDead)
            	SetAnimation(aniNormal,true,false,0.1f);
        }
	}
	[SpineAnimation]
	public string aniDash;

	public void ReSpawn(){
		// Turning the object off and on runs OnDisable and OnEnable, which clear all flags; HP is
		// then refilled and the intro animation replayed.
		gameObject.SetActive (false);
		gameObject.SetActive (true);
		currentHP = hp;
		GameManager.Ins.uiGamePlay.UpdateHp (currentHP, hp);
		isDead = false;
		StartAppear ();
	}

	protected override void State_Event (TrackEntry trackEntry, Spine.Event e)
	{

	}
    public bool isShocked { get; set; }

	protected override void Update () {
		// Nothing runs until StartAppear's delay has finished.
		if (!canChangeAni) {
			return;
		}
		// Movement runs whenever the character is alive and not shocked or caught, even outside
		// the playing state; skill timing below runs only while playing.
		if (!isDead && !isShocked && !isCatching) {
			Movement ();
		}
		if (GameManager.Ins.gameState != GameState.playing) {
			return;
		}
		if (isSkill || isDead) {
			if (isSkill) {
				UpdateSkill ();
			}
			return;
		}
	}
	public virtual void UpdateSkill(){
		// Ends a looping skill once its duration has passed since it started: started at 12.0 with
		// a time of 3 it ends after 15.0. Only isSkillLoop is cleared here.
		if (isSkillLoop) {
			if (timeDurationSkill + timeCountDownSkillLoop < Time.time) {
				isSkillLoop = false;
			}
		}
	}
	public void Movement(){
		// Being back in the idle or move animation means any attack has ended, so the attack flags
		// are cleared and movement and flipping are allowed again.
		if (currentAnimation == aniNormal || currentAnimation == aniMove) {
			if (isAttacking) {
				isAttacking = false;
			}
			isCantMoveAttack = true;
			canFlip = true;
		}
		// MoveDir.x is scaled in place into this frame's distance: input 1, moveSpeed2 5,
		// speedBonus 1 and a deltaTime of 0.02 give 0.12, or 0.096 while attacking.
		MoveDir.x = MoveDir.x * ((moveSpeed2+speedBonus) * Time.deltaTime);
		if (isAttacking) {
			MoveDir.x = MoveDir.x * 0.8f;
		}
		if (MoveDir.x == 0f) {
			if (!isAttacking) {
				SetAnimation (aniNormal, true, true, 0.1f);
            }
		} else {
			// Translate moves along the local x axis, so the absolute distance is used and the
			// current rotation sets the direction. While a dash tween runs the transform is left
			// alone, and attacks that block movement stop it entirely.
			if (isCantMoveAttack) {
				MoveDir.x = MoveDir.x * 1f;
				if (!isDash) {
					transform.Translate (new Vector3 (Mathf.Abs (MoveDir.x), 0, 0));
				}
				if (!isAttacking) {
					SetAnimation (aniMove, true, true, 0.1f);
				}
			}
		}
		// Only the player turns to follow input; enemy and AI copies handle their facing
		// elsewhere.
		if (MoveDir.x > 0 && !isEnemy && !isAI) {
			if (canFlip) {
				FlipCharacter (false);
			}
		} else if (MoveDir.x < 0 && !isEnemy && !isAI) {
			if (canFlip) {
				FlipCharacter (true);
			}
		}
	}

	public override DamageAttack GetDamageAttack (float bonusDamge = 0)
	{
		// Always uses the bonusAttack field in place of the passed bonus, and marks the result
		// hurtful so TakeDamage on the target will not discard it.
		DamageAttack result = base.GetDamageAttack (bonusAttack);
		result.canHurt = true;
		return result;
	}

	public override void TakeDamage (DamageAttack damageValue)
	{
		if (!damageValue.canHurt) {
			return;
		}
		// A character that is using a skill or already dead takes no damage at all.
		if (isSkill || isDead) {
			return;
		}
		// Keeps the HP before the hit so the damage popup can be clamped to what was actually
		// left: 30 HP left and an 80 hit shows 30.
		currHpBackup = currentHP;
		// Only a character that is neither an enemy copy nor protected, caught or already shocked
		// can be stunned; its velocity and running tweens are stopped first.
		if (damageValue.isShock && !isEnemy && !isProtect && !isShocked && !isProtectByItem && !isCatching) {
			isShocked = true;
			rib.velocity = Vector2.zero;
			transform.DOKill();
			StartCoroutine (Shock (damageValue.timeShock));
		}
        // Skill damage skips the item reductions below. Normal damage for the player is cut by 15%
        // for each of usingEffect[4] and [3], one after the other: 100 becomes 85 and then 72.25.
        if (damageValue.isSkill)
        {
            base.TakeDamage(damageValue);
            if (damageValue.damage > 0)
            {
                GameManager.Ins.uiGamePlay.EffectLoseHp(Mathf.Clamp(damageValue.damage, 0, currHpBackup), posHeal.position, damageValue.isCrit, true);
            }
        }
        else {
            if (!isEnemy && !isAI && usingEffect[4])
            {
                damageValue.damage = damageValue.damage - (damageValue.damage * 15 / 100);
                if (damageValue.damage < 0)
                {
                    damageValue.damage = 0;
                }
            }
            if (!isEnemy && !isAI && usingEffect[3])
            {
                damageValue.damage = damageValue.damage - (damageValue.damage * 15 / 100);
                if (damageValue.damage < 0)
                {
                    damageValue.damage = 0;
                }
            }
            base.TakeDamage(damageValue);
            if (damageValue.damage > 0)
            {
                if (isEnemy)
                {
                    clippingHeal._ClipRight = currentHP / hp;
                }
                else {
                    EnemyControl enemyKill = null;
                    if (damageValue.characterController != null)
                    {
                        enemyKill = damageValue.characterController.GetComponent<EnemyControl>();
                    }
                    if (enemyKill != null)
                    {
                        this.enemyKill = enemyKill;
                    }
                    StopCoroutine("SetImgBlood");
                    StartCoroutine("SetImgBlood");
                    GameManager.Ins.uiGamePlay.EffectLoseHp(Mathf.Clamp(damageValue.damage, 0, currHpBackup), posHeal.position, damageValue.isCrit, true);
                }

            }
        }
        // The player's death switches the game to game over only once, while still playing, and
        // starts the slow-motion death sequence. Enemy and AI copies go through SetDie, which
        // destroys them after a flicker.
        if (isDead) {
			if (!isEnemy && !isAI) {
				EnemyControl enemyKill = null;
				if (damageValue.characterController != null) {
					enemyKill = damageValue.characterController.GetComponent<EnemyControl>();
				}
				if (enemyKill != null) {
					this.enemyKill = enemyKill;
				}
				GameManager.Ins.uiGamePlay.UpdateHp (0, hp);
				if (GameManager.Ins.gameState == GameState.playing) {
					GameManager.Ins.gameState = GameState.gameover;
					transform.DOKill();
					rib.velocity = Vector2.zero;
					SetAnimation (aniDie, false, false, 0.1f);
					StartCoroutine (AnimateColorDie ());
					StartCoroutine (Die ());
				}
			} else if(isEnemy) {
                clippingHeal._ClipRight = currentHP / hp;
                transform.DOKill();
				rib.velocity = Vector2.zero;
				SetDie ();
				SetAnimation (aniDie, false, false, 0.1f);
			}
            else if (isAI)
            {
                transform.DOKill();
                rib.velocity = Vector2.zero;
                SetDie();
                SetAnimation(aniDie, false, false, 0.1f);
            }
        }
        else {
			if (!isEnemy && !isAI) {
				GameManager.Ins.uiGamePlay.UpdateHp (currentHP, hp);
				// During the intro run the player cannot drop below half health: with hp 1000, a
				// hit leaving 400 adds 500 back, for 900.
				if (PlayerPrefs.GetInt ("IntroStart", 0) == 0) {
					if (currentHP < hp * 0.5f) {
						AddtoHPPer (0.5f);
					}
				}
			}
			Hurt ();
		}
	}

    /// <summary>
    /// Started by name so TakeDamage can stop a running flash and restart it on each new hit; the
    /// overlay stays up for 0.2 seconds.
    /// </summary>
    IEnumerator SetImgBlood() {
        CanvasGamePlay.Ins.imgBlood.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        CanvasGamePlay.Ins.imgBlood.SetActive(false);
    }

	public void SetDie(){
		isDead = true;
		// The flicker coroutine can only start on an active object.
		if (gameObject.activeInHierarchy) {
			StartCoroutine (AnimateColorDie ());
		}
	}

	/// <summary>
	/// Enemy and AI copies blink transparent and opaque four times, 0.15 seconds each way (1.2
	/// seconds in all), and are then destroyed; for the player only the shader is reset.
	/// </summary>
	IEnumerator AnimateColorDie (float time = 0.15f) {
		int count = 0;
		mesh.material.shader = shader[1];
		if (isEnemy || isAI) {
			while (count < 4) {
				count++;
				ani.skeleton.SetColor (new Color (1f, 1f, 1f, 0f));
				yield return new WaitForSeconds (time);
				ani.skeleton.SetColor (new Color (1f, 1f, 1f, 1f));
				yield return new WaitForSeconds (time);
			}
		}
		if (isEnemy || isAI) {
			Destroy (gameObject);
		}
	}

	private IEnumerator Die(){
		// The wait starts alongside the slow motion, so the game-over handling begins once it has
		// ended.
		GameManager.Ins.timerManager.DoSlowmotion (3f);
		yield return new WaitForSeconds (3f);
        SoundManager.Ins.FadeMusic(null ,1f);
        SoundManager.Ins.PlayClipSingle(TypeClip.gameOver, 1f);
        // After the intro run, a revive popup is offered if a reward is loaded and no revive has
        // been used this life; otherwise API.Instance.ShowFull runs and the game-over popup opens
        // in its callback. A death in the intro run instead marks the intro as done and reloads
        // scene 0.
        if (PlayerPrefs.GetInt ("IntroStart", 0) != 0) {
            if (API.Instance.IsRewardLoaded()&& !CanvasGamePlay.Ins.popupControl.goMoreLive.GetComponent<UIMoreLive> ().isRevied) { //neu chua cho revie
				CanvasGamePlay.Ins.popupControl.goMoreLive.gameObject.SetActive (true);
            }
            else{
                API.Instance.ShowFull(() => {
                    CanvasGamePlay.Ins.popupControl.gameover.gameObject.SetActive (true);
                });
            }
        } else {
            CanvasGamePlay.Ins.Loading1();
			PlayerPrefs.SetInt ("IntroStart", 1);
			yield return new WaitForSeconds (0.2f);
			GameManager.Ins.LoadScene (0);
            SoundManager.Ins.Stop(TypeAudioGroup.fx);
		}
	}
	public void AddBlood(float value){
		// Healing is ignored unless canAddBlood is set; the heal particles restart on every
		// accepted heal.
		if (canAddBlood) {
			parHeal.Stop ();
			parHeal.Play ();
			AddtoHP (value);
		}
	}
    private void Hurt(){
        // Started by name so a new hit restarts the 0.18 second flash instead of running two at
        // once.
        StopCoroutine ("AnimateHurt");
		StartCoroutine ("AnimateHurt");
	}
	IEnumerator AnimateHurt(){
		for(int i=0; i<mesh.materials.Length; i++){
			mesh.materials[i].shader = shader[0];
		}
		yield return new WaitForSeconds(0.18f);
		for(int i=0; i<mesh.materials.Length; i++){
			mesh.materials[i].shader = shader[1];
		}
	}

	void OnTriggerEnter2D (Collider2D other){
		if (!isEnemy) {
			// The player side reacts to enemy bodies and enemy attacks that carry a
			// DamageControllerBase. With reverse damage active, 25% goes back to the attacker: a
			// 40 hit sends 10 back.
			if (other.CompareTag ("Enemy") || other.CompareTag ("AttackEnemy")) {
				DamageControllerBase dmgControl = other.GetComponent<DamageControllerBase> ();
				if (dmgControl == null) {
					return;
				}
				DamageAttack damageValue = dmgControl.GetDamage ();
				if (usingReverseDamage) {
					DamageAttack reverseDamage = damageValue;
					reverseDamage.damage = reverseDamage.damage * 25f / 100f;
					other.GetComponent<DamageControllerBase> ().characterController.TakeDamage (reverseDamage);
				}
				// While reflecting, the player takes nothing and half the hit goes back to the
				// attacker (40 sends 20); otherwise damage applies unless a protection flag is
				// set, such as during a dash or after a revive.
				if (!isReflect) {
					if (!isProtect && !isProtectByItem) {
						this.TakeDamage (damageValue);
					}
				} else {
					DamageAttack reflectDamage = damageValue;
					reflectDamage.damage = reflectDamage.damage / 2f;
					other.GetComponent<DamageControllerBase> ().characterController.TakeDamage (reflectDamage);
				}
			}
		} else {
			// Enemy copies only take damage from objects tagged as player attacks.
			if (other.CompareTag ("AttackPlayer") ) {
				if (other.GetComponent<DamageControllerBase>() != null) {
					TakeDamage (other.GetComponent<DamageControllerBase> ().GetDamage());
				}
			}
		}
	}

	public void AddtoHP(float hp){
		currentHP += hp;
		// Clamped at max HP, so a heal bigger than the missing health only fills the bar.
		if (currentHP > this.hp) {
			currentHP = this.hp;
		}
		GameManager.Ins.uiGamePlay.UpdateHp (currentHP, this.hp);
	}

	public void MoreLive(float hpPer){
		// A revive also grants three seconds of protection; CancelInvoke first stops an earlier
		// scheduled ResetProtect from ending the new window early.
		AddtoHPPer (hpPer);
		isDead = false;
		isProtect = true;
		CancelInvoke ("ResetProtect");
		Invoke ("ResetProtect", 3f);
		SetAnimation (aniNormal, false, false, 0.1f);
		GameManager.Ins.gameState = GameState.playing;
	}

	private void ResetProtect(){
		isProtect = false;
	}

	public void AddtoHPPer(float hpPer){
		// The amount is truncated to a whole number: hp 333 at 0.5 gives 166, not 166.5.
		currentHP += (int)(hp * hpPer);
		if (currentHP > hp) {
			currentHP = hp;
		}
		GameManager.Ins.uiGamePlay.UpdateHp (currentHP, hp);
	}

	public void RemovetoHPPer(float hpPer){
		// Only currentHP and the bar change here; death handling stays in TakeDamage.
		currentHP -= (int)(hp * hpPer);
		GameManager.Ins.uiGamePlay.UpdateHp (currentHP, hp);
	}
	float totalExp;
	public void AddEXP(float value){
		// Each event's value is raised by the stage number as a percentage and then by a tenth of
		// the value plus the current combo: 100 at stage 2 gives 102, and with 8 combo hits 102 +
		// 0.1 * 110 = 113 is added to totalExp.
		value = value + (((float)MapControl.Ins.stage)* value) / 100f ;
		float totalValue = value + 0.1f * (value + GameManager.Ins.uiGamePlay.countComboHit);
		totalExp += totalValue;
	}

	public void SaveExp(){
		// Below the threshold the new exp is just saved. Otherwise, while the level table has
		// room, ReloadExp applies every level gained and LoadDataHero rebuilds all stats for the
		// new level.
		float totalValue = exp + totalExp;
		if (totalValue < nextExp) {
			exp = totalValue;
			dataHero.SaveDataHero (level, exp);
			CanvasGamePlay.Ins.popupControl.win.UpdateExp (exp, nextExp);
		} else {
			if (level < DataControl.Ins.listNextExp.Length) {
				exp = totalValue;
				ReloadExp ();
                LoadDataHero();
                dorteDex.EventDispatcher.Instance.PostEvent(EventID.Quest, TypeQuest.morePower1);
			}
		}
	}

	public void SaveData(){
		dataHero.SaveDataHero (level, exp);
	}

	private void ReloadExp(){
		// Applies level-ups one at a time by recursion: exp 250 against nextExp 100 at level 3
		// leaves 150 at level 4, then checks again with level 4's threshold. At the table's end,
		// exp is held one point below nextExp.
		if (exp >= nextExp) {
			CanvasGamePlay.Ins.popupControl.win.UpdateExp (exp, nextExp);
			if (level >= DataControl.Ins.listNextExp.Length) {
				level = DataControl.Ins.listNextExp.Length;
				exp = nextExp -1f;
			} else {
				exp -= nextExp;
				level++;
				dataHero.SaveDataHero (level, exp);
				if (level < DataControl.Ins.listNextExp.Length) {
					hp = dataHero.hpStart + dataHero.hpLevelUp * (dataHero.heroInfo2.currentLevel - 1);
					currentHP = hp;
					nextExp = DataControl.Ins.GetNextExp (level);
					ReloadExp ();
				}
			}
		}
	}
    public int countAttack { get; set; }
    public bool delayReset { get; set; }

    protected float GetSkillDamage(Skill skill){
		// The damage depends only on attackStart and the skill's percentage: 200 at 150% gives
		// 300.
		if (isEnemy) {
			dataHero = playerAi.playerMain.dataHero;
		} else if (isAI) {
			dataHero = playerAiAuto.playerMain.dataHero;
		}
		float result = attackStart * skill.dataLevel.attackPer / 100f;
		return result;
	}

	public void UseSkill(int index){
		if (isSkill || isAttacking) {
			return;
		}
		// Enemy and AI copies read the skill list of their playerMain.
		if (isEnemy) {
			listSkillHero = playerAi.playerMain.listSkillHero;
		} else if (isAI) {
			listSkillHero = playerAiAuto.playerMain.listSkillHero;
		}
		if (index < listSkillHero.Count) {
			Skill currSkill = listSkillHero[index];
			// The player's cooldown shrinks by 10% with the time-control item and another 15% with
			// usingEffect[1]: a 10 second cooldown becomes 7.5. Enemy and AI copies use the full
			// cooldown and track it in usedTimeBoss2 instead of usedTime.
			float timeReduce = usingTimeControl ? currSkill.dataLevel.timeCoolDown * 10 / 100 : 0f;
			if (!isEnemy && !isAI && usingEffect[1]) {
				timeReduce += currSkill.dataLevel.timeCoolDown * 15 / 100;
			}
			if (!isEnemy && !isAI){
                if (currSkill.usedTime + currSkill.dataLevel.timeCoolDown - timeReduce < Time.time) {
					currSkill.usedTime = Time.time;
					if (!isEnemy && !isAI) {
						GameManager.Ins.inputControl.SetCoolDownSkill (index, currSkill.dataLevel.timeCoolDown - timeReduce);
					}
					isSkill = true;
					isCrit = false;
					canFlip = false;
					attackMagic =  GetSkillDamage(currSkill);
					if (usingPowerFull) {
						// The power item raises skill damage by 20%, so 300 becomes 360.
						attackMagic = attackMagic + attackMagic * 20 / 100;
					}
					attack = attackMagic;
					isSkillLoop = currSkill.isLoop;
					isAttacking = true;
					// isSkill blocks further damage, attacks and skills until cleared elsewhere;
					// canMove decides whether Movement may still translate during the skill, and
					// looping skills play their animation on repeat.
					isCantMoveAttack = currSkill.canMove;
					if (currSkill.isLoop) {
						SetAnimation (GetNameSkill (listSkillHero [index].typeName), true, false, 0.1f);
					} else {
						SetAnimation (GetNameSkill (listSkillHero [index].typeName), false, false, 0.1f);
					}
					isAddBlood = currSkill.isAddBlood;
					isDamageFall = currSkill.isFallAll;
					isDamagePush = currSkill.isPush;
					isShock = currSkill.isShock;
					timeShock = currSkill.timeShock;
					timeDurationSkill = currSkill.time;
					timeCountDownSkillLoop = Time.time;
				}
			}
            else {
                if (currSkill.usedTimeBoss2 + currSkill.dataLevel.timeCoolDown < Time.time)
                {
                    currSkill.usedTimeBoss2 = Time.time;
					if (!isEnemy && !isAI) {
						GameManager.Ins.inputControl.SetCoolDownSkill (index, currSkill.dataLevel.timeCoolDown);
					}
					isSkill = true;
					isCrit = false;
					canFlip = false;
					attackMagic =  GetSkillDamage(currSkill);
					if (usingPowerFull) {
						attackMagic = attackMagic + attackMagic * 20 / 100;
					}
					attack = attackMagic;
					isSkillLoop = currSkill.isLoop;
					isAttacking = true;
					isCantMoveAttack = currSkill.canMove;
					if (currSkill.isLoop) {
						SetAnimation (GetNameSkill (listSkillHero [index].typeName), true, false, 0.1f);
					} else {
						SetAnimation (GetNameSkill (listSkillHero [index].typeName), false, false, 0.1f);
					}
					isAddBlood = currSkill.isAddBlood;
					isDamageFall = currSkill.isFallAll;
					isDamagePush = currSkill.isPush;
					isShock = currSkill.isShock;
					timeShock = currSkill.timeShock;
					timeDurationSkill = currSkill.time;
					timeCountDownSkillLoop = Time.time;
				}
			}
		}
	}

	string GetNameSkill(SkillTypeName skillType){
		// Returns the first animation name of the first entry matching the skill type, or null
		// when none matches.
		for(int i = 0; i < aniSkill.Length; i++){
			if (aniSkill [i].skillType.Equals (skillType)) {
				return aniSkill [i].nameSkill[0];
			}
		}
		return null;
	}

	public void NormalAttack(){
		if (isSkill) {
			return;
		}
		canFlip = false;
		isCantMoveAttack = false;
		isAttacking = true;
		// Only the first hit sets its animation and sound here; later steps only prepare attack
		// values. Step 4 needs maxComboAttack of at least 4 and Rare or Legendary rarity, step 5
		// needs Legendary and at least 5; when a step is not allowed, countAttack stays where it
		// was.
		if (countAttack == 0) {
			InitAttack (0);
			SetAnimation (atk [0], false, false, 0.1f);
            SoundManager.Ins.PlayClipSingle(typeClipAtk, 1f);
        }
		else if (countAttack == 1) {
			InitAttack (1);
		}else if (countAttack == 2) {
			InitAttack (2);
		}else if (countAttack == 3) {
			if(maxComboAttack >= 4){
				if (typeItemDetail == TypeItemDetail.Rare || typeItemDetail == TypeItemDetail.Legendary) {
					InitAttack (3);
				}
			}
		}else if (countAttack == 4) {
			if (typeItemDetail == TypeItemDetail.Legendary) {
				if(maxComboAttack >= 5)
					InitAttack (4);
			}
		}
	}
    public bool canResetCombo { get; set; }
    public void ResetCombo()
    {
        canResetCombo = false;
        countAttack = 0;
        delayReset = false;
        countAttack = 0;
    }

    float attackTemp = 0f;
    public TypeClip typeClipAtk;
    private void InitAttack(int i){
		countAttack = i + 1;
		isShock = false;
		if (!isEnemy && !isAI) {
			// The player's hit adds the step's percentage to attackStart: 100 with 20% gives 120.
			// The fixed-damage item adds 22% of that (26.4) and usingEffect[2] another 10% (12),
			// for 158.4.
			attack = attackStart + dataHero.normalAttacks [i].attPerMin * attackStart / 100f;
			float attackUpgrade = 0f;
			if (usingFixedDamage) {
				attackUpgrade = attack * 22 / 100;
			}
			if (usingEffect [2]) {
				attackUpgrade = attackUpgrade + attack * 10 / 100;
			}
			attack = attack + attackUpgrade;
			if (usingEffect [0]) {
				timeShock = 1f;
				// Random.Range with ints returns 0 to 99, so the <= 45 test passes 46 times in
				// 100.
				isShock = UnityEngine.Random.Range (0, 100) <= 45;
			}
			attackTemp = attack;
		} else if(isEnemy) {
			attack = attackStart + playerAi.playerMain.dataHero.normalAttacks [i].attPerMin * attackStart / 100f;
			attack = 0.35f * attack;
		} else if (isAI) {
			attack = attackStart + playerAiAuto.playerMain.dataHero.normalAttacks [i].attPerMin * attackStart / 100f;
			attack = 0.5f * attack;
		}
		// The same int range and <= test give one more chance than critRate: a critRate of 10
		// crits on 0 to 10, 11%. A crit adds critHit percent, so 158.4 with 50 becomes 237.6.
		int value = UnityEngine.Random.Range (0, 100);
		if (value <= critRate) {
			isCrit = true;
			attack = attack + attack * critHit / 100f;
		} else {
			isCrit = false;
		}
		if (!isEnemy) {
			if (!isAI) {
				isDamageFall = dataHero.normalAttacks [i].isFall;
				isDamagePush = dataHero.normalAttacks [i].isPush;
				isAddBlood = dataHero.normalAttacks [i].isAddBlood;
			} else {
				isDamageFall = playerAiAuto.playerMain.dataHero.normalAttacks [i].isFall;
				isDamagePush = playerAiAuto.playerMain.dataHero.normalAttacks [i].isPush;
				isAddBlood = playerAiAuto.playerMain.dataHero.normalAttacks [i].isAddBlood;
			}
		}
	}
    public void CheckResetCombo()
    {
        // countAttack reaches at most 5 through InitAttack, so in practice delayReset or
        // canResetCombo trigger the reset.
        if (delayReset || canResetCombo || countAttack > 5)
        {
            ResetCombo();
        }
    }

    public void AddForce(Vector2 velocity1, Vector2 velocity2){
		// Uses the rotation's y component to pick the impulse for the current facing: zero, as for
		// Quaternion.identity, applies velocity1.
		if (transform.localRotation.y == 0) {
			rib.AddForce (velocity1, ForceMode2D.Impulse);
		} else {
			rib.AddForce (velocity2, ForceMode2D.Impulse);
		}
	}

	float timerDash = 0f;
	public void Dash(){
		if (isAttacking || isDead || isShocked || isCatching) {
			return;
		}
		// Dashes are at least 0.5 seconds apart. For the 0.28 second, 6 unit move the character is
		// protected and counts as attacking, which blocks skills and further dashes until the
		// tween ends.
		if(timerDash + 0.5f< Time.time){
			timerDash = Time.time;
			GameManager.Ins.inputControl.SetCoolDownDash (0.28f);
            isDash = true;
            isAttacking = true;
            isProtect = true;
            canFlip = false;
            rib.velocity = Vector2.zero;
            SetAnimation(aniDash, false, false, 0.1f);
			SoundManager.Ins.PlayClipSingle (TypeClip.dash, 1f);
            if (transform.localRotation.y == 0)
            {
				rib.DOMoveX(6f, 0.28f).SetRelative().SetEase(Ease.Linear).OnComplete(() =>{
                    isProtect = false;
                    isDash = false;
                    isAttacking = false;				
				});
            }
            else
            {
				rib.DOMoveX(-6f, 0.28f).SetRelative().SetEase(Ease.Linear).OnComplete(() =>{
                    isProtect = false;
                    isDash = false;
                    isAttacking = false;					
				});
            }
        }
	}

	public void Catch(float timeShock){
		if(!isCatching && !isDead){
			isCatching = true;
			StartCoroutine(ICatch(timeShock));
		}
	}

	IEnumerator ICatch(float timeShock){
		// Attack triggers are turned off so no hit lands while caught; the animation is then
		// frozen for timeShock seconds.
		for (int i = 0; i < triggerAtt.Length; i++) {
			if (triggerAtt [i] != null) {
				triggerAtt [i].SetActive (false);
			}
		}
		if (isDead) {
			isCatching = false;
			yield break;
		}
		SetAnimation (aniNormal, true, false, 0.1f);
		ani.state.TimeScale = 0;
		yield return new WaitForSeconds (timeShock);
		ani.state.TimeScale = 1;
		stock.SetActive(false);
		isCatching = false;
	}

	IEnumerator Shock(float timeShock){
		// Shows the stun marker, turns off attack triggers and floats a shock label up one unit
		// over two seconds before recycling it; the animation is then frozen for timeShock
		// seconds.
		stock.SetActive(true);
		for (int i = 0; i < triggerAtt.Length; i++) {
			if (triggerAtt [i] != null) {
				triggerAtt [i].SetActive (false);
			}
		}
		GameObject clone = GameManager.Ins.prefabControl.txtShock.Spawn(posHeal.position);
		clone.transform.DOMoveY (1, 2).SetRelative ().OnComplete (() => {
			clone.Recycle ();
		});
		if (isDead) {
			isShocked = false;
			yield break;
		}
		SetAnimation (aniNormal, true, false, 0.1f);
		ani.state.TimeScale = 0;
		yield return new WaitForSeconds (timeShock);
		ani.state.TimeScale = 1;
		stock.SetActive(false);
		isShocked = false;
	}

	void OnDisable(){
		// Enemy copies are destroyed whenever they are disabled, including by ReSpawn's toggle.
		if (isEnemy) {
			Destroy (gameObject);
		}
	}

	public void ChangeLayer(GameObject go){
		// Gives an attack object the tag and layer of its owner's side; OnTriggerEnter2D on the
		// other side filters hits by these tags.
		if (isEnemy) {
			go.tag = "AttackEnemy";
			go.layer = 17;
		} else {
			go.tag = "AttackPlayer";
			go.layer = 14;
		}
	}
}
