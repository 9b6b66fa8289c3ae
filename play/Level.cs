// Scene 1, the level, as its scene file holds it: the camera with the ProCamera2D parts; the world
// (ground, backgrounds, the checkpoint arena with its walls and mid trigger, the bounds that take
// strays back); GameManager with SpawnManager, EnemyPrefab (filled by Enemies.Fill), PrefabControl
// and its pooled prefabs, SlowMotion (TimerManager) and CameraControl; the canvas (CanvasGamePlay)
// with the HUD (UIGamePlay), the controls (InputControl: each ButtonCooldown and ETCButton named as
// the ETC control PlayerInput polls), the popups (Win, Gameover, Pause, UIMoreLive), the item buffs,
// the tutorial overlay (Intro), the covers and the loading screen (LoadingUI1). The level itself
// comes from the level files in src/Resources/Data, the hero from Heroes.Prefab through the
// HeroInfo assets.
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Level
    {
        // The project's layers, by the numbers the scripts set and test.
        public const int LandLayer = 8, PlayerLayer = 9, EnemyLayer = 12, BossLayer = 13, AttackPlayerLayer = 14,
            EnemyDieLayer = 16, AttackEnemyLayer = 17, WallLayer = 20;

        /// <summary>Names the project's layers (the engine's project settings).</summary>
        public static void Layers()
        {
            // Only the slot names change here. Objects get their layer numbers from the constants
            // above, so renaming a slot moves nothing, while changing a constant moves every
            // object and mask built from it.
            var n = Physics2D.LayerNames;
            n[LandLayer] = "Land"; n[PlayerLayer] = "Player"; n[EnemyLayer] = "Enemy"; n[BossLayer] = "Boss";
            n[AttackPlayerLayer] = "AttackPlayer"; n[EnemyDieLayer] = "EnemyDie"; n[AttackEnemyLayer] = "AttackEnemy"; n[WallLayer] = "Wall";
        }

        /// <summary>
        /// The order matters. World must run before Canvas because Hud looks up World/Survival and
        /// its RepeatBG children. The mode lookups for SpawnManager also need World's objects to
        /// exist. Kit.WireScene comes last, so it sees every object the steps above created.
        /// </summary>
        public static void Build()
        {
            Layers();

            var camera = MainCamera();
            var checkpoint = World();
            // Canvas returns the CanvasGamePlay and hands back the HUD, the controls and the
            // tutorial root through out parameters, because GameManager and SpawnManager hold
            // references to them below.
            var canvas = Canvas(out var ui, out var input, out var intro);

            var gm = Kit.Obj<GameManager>("GameManager");
            gm.uiGamePlay = ui;
            gm.inputControl = input;
            var spawn = Kit.Obj<SpawnManager>("SpawnManager", gm);
            gm.spawnManager = spawn;
            // SpawnManager gets a one-element array holding the same Checkpoint that World also
            // lists in CheckpointControl.checkpoints.
            spawn.checkpoints = new[] { checkpoint };
            spawn.intro = intro;
            spawn.password = "pass";
            spawn.typePlayer = HeroType.Player1;
            // World creates both mode roots with the inactive flag, so these path lookups rely on
            // World having run first.
            spawn.modeCampaign = Engine.Find("World/Campaign");
            spawn.modeServival = Engine.Find("World/Survival");
            gm.enemyPrefab = Kit.Obj<EnemyPrefab>("EnemyPrefab", gm);
            // A fresh empty list is in place before Enemies.Fill receives the EnemyPrefab, so Fill
            // starts from no entries.
            gm.enemyPrefab.listEnemy = new System.Collections.Generic.List<DictionaryEnemy>();
            Enemies.Fill(gm.enemyPrefab);
            gm.prefabControl = Prefabs(gm);
            gm.timerManager = Kit.Obj<TimerManager>("SlowMotion", gm);
            gm.cameraControl = Kit.Obj<CameraControl>("CameraControl", gm);
            // The camera is the one MainCamera built and returned. It is not looked up again.
            gm.cameraControl.mainCamera = camera;
            // This runs after every object of the level exists, so the wiring pass can reach all
            // of them.
            Kit.WireScene();
        }

        static Camera MainCamera()
        {
            var cam = Kit.Obj<Camera>("Main Camera");
            var g = cam.gameObject;
            g.tag = "MainCamera";
            // A z of -10 keeps the camera in front of the z 0 plane, where the ground, walls and
            // bounds are placed.
            g.transform.position = new Vector3(0, 0, -10);
            // An orthographic size is half the view's height, so 4 shows 8 world units from top to
            // bottom when the camera is orthographic. The field of view on the next line applies
            // only in perspective mode.
            cam.orthographicSize = 4;
            cam.fieldOfView = 43;
            // With vertical follow off, the camera tracks only horizontal movement, and the view
            // height stays fixed around the ground.
            g.AddComponent<ProCamera2D>().FollowVertical = false;
            g.AddComponent<ProCamera2DNumericBoundaries>();
            g.AddComponent<ProCamera2DShake>();
            g.AddComponent<ProCamera2DTransitionsFX>();
            g.AddComponent<ProCamera2DSpeedBasedZoom>();
            g.AddComponent<BasicBlit>();
            return cam;
        }

        /// <summary>The ground, the backgrounds of each mode, the arena (the first checkpoint) and the far bounds.</summary>
        static Checkpoint World()
        {
            var world = Kit.Go("World");
            var land = Kit.Go("Land", world.transform);
            land.tag = "Land";
            land.layer = LandLayer;
            // The box is centred on the transform. A 200 by 2 box at (10, -2.8) spans x -90 to 110
            // and y -3.8 to -1.8, so its top surface is at y -1.8. The bounds at x -40 and 60 fall
            // inside that span.
            land.transform.position = new Vector3(10, -2.8f, 0);
            land.AddComponent<BoxCollider2D>().size = new Vector2(200, 2);
            // The Campaign background starts inactive, with a SpriteRenderer that has no sprite
            // assigned.
            Kit.Go("Campaign", world.transform, false).AddComponent<SpriteRenderer>();
            var survival = Kit.Go("Survival", world.transform, false);
            // The Far layer gets speed 0.5 and the Near layer 1.5, so the far layer scrolls at a
            // third of the near one's speed. Both sit under the inactive Survival root.
            foreach (var layer in new[] { "Far", "Near" }) Kit.Obj<RepeatBG>(layer, survival.transform).speed = layer == "Far" ? 0.5f : 1.5f;

            // As CheckpointControl lays an arena out: the right wall distanceInCheckpoint from the left
            // one, the mid trigger distanceCheckLeft inside it. The hero (at x -2.81, inside the left
            // wall that is up from the start) walks right through the mid trigger.
            var control = Kit.Obj<CheckpointControl>("Checkpoints", world.transform);
            control.distanceCheckLeft = 7f;
            control.distanceInCheckpoint = 25.2f;
            var cp = Kit.Obj<Checkpoint>("Checkpoint1", control.transform);
            // The left wall is at local x -8. The right wall is at -8 + 25.2 = 17.2, so the walls
            // stay distanceInCheckpoint apart if that field changes.
            cp.checkLeft = Wall("checkLeft", cp, -8f);
            cp.checkRight = Wall("checkRight", cp, -8f + control.distanceInCheckpoint);
            var mid = Kit.Obj<CheckMid>("checkMid", cp.transform);
            // -8 + 7 = -1, in the checkpoint's local space. The trigger is always
            // distanceCheckLeft to the right of the left wall.
            mid.transform.localPosition = new Vector3(-8f + control.distanceCheckLeft, 0, 0);
            mid.sizeBox = new Vector2(1, 6);
            // This is a bitmask, not a layer number: 1 << 9 = 512, a mask that matches only the
            // Player layer.
            mid.layerPlayer = 1 << PlayerLayer;
            // The checkpoint keeps the mid trigger's GameObject, not its CheckMid component.
            cp.checkMid = mid.gameObject;
            control.checkpoints = new[] { cp };
            // There are two bounds. x -40 gives BoundLeft and x 60 gives BoundRight, with the name
            // chosen by the sign of x.
            foreach (var x in new[] { -40f, 60f })
            {
                var bound = Kit.Obj<BoundDestroy>(x < 0 ? "BoundLeft" : "BoundRight", world.transform);
                bound.transform.position = new Vector3(x, 0, 0);
                bound.gameObject.layer = WallLayer;
                var box = bound.gameObject.AddComponent<BoxCollider2D>();
                box.isTrigger = true;
                // A 2 by 40 trigger centred on the bound's x: the left one spans x -41 to -39 and
                // y -20 to 20.
                box.size = new Vector2(2, 40);
            }
            return cp;
        }

        /// <summary>
        /// A solid wall, not a trigger, on WallLayer, placed at a local x under its checkpoint. Its
        /// 1 by 10 box spans local y -5 to 5.
        /// </summary>
        static GameObject Wall(string name, Checkpoint cp, float x)
        {
            var g = Kit.Go(name, cp.transform);
            g.layer = WallLayer;
            g.transform.localPosition = new Vector3(x, 0, 0);
            g.AddComponent<BoxCollider2D>().size = new Vector2(1, 10);
            return g;
        }

        /// <summary>The pooled prefabs: effects, floating texts and the items enemies drop.</summary>
        static PrefabControl Prefabs(GameManager gm)
        {
            // Every prefab goes through Kit.Once under its own string key, the same helper that
            // Managers.Asset uses to build an asset once per program start.
            var p = Kit.Obj<PrefabControl>("PrefabControl", gm);
            p.posPlayer = Kit.Once("HealthBar", () => Kit.Prefab("HealthBar", g => { g.AddComponent<SpriteRenderer>(); g.AddComponent<_2dxFX_Clipping>()._ClipRight = 1; }));
            p.effectDark = Kit.Once("EffectDark", () => Kit.Effect("EffectDark"));
            p.efectSpawnEnemy = Kit.Once("EffectSpawnEnemy", () => Kit.Prefab("EffectSpawnEnemy", g =>
            {
                g.AddComponent<ParticleSystem>();
                g.AddComponent<EffectSkill>();
                g.AddComponent<EffectRecycle>();
            }));
            p.effectCoin = Kit.Once("EffectCoin", () => Kit.Effect("EffectCoin"));
            p.ememyBlood = Kit.Once("EnemyBlood", () => Kit.Effect("EnemyBlood"));
            p.explodePlayer = Kit.Once("ExplodePlayer", () => Kit.Effect("ExplodePlayer", 0.3f));
            p.imgCrit = Kit.Once("ImgCrit", () => Kit.Prefab("ImgCrit", g => g.AddComponent<SpriteRenderer>()));
            p.itemCoin = Kit.Once("ItemCoin", () => Item("ItemCoin", TypeItemDrop.Coin));
            p.itemDamage = Kit.Once("ItemDamage", () => Item("ItemDamage", TypeItemDrop.damage));
            p.itemHP = Kit.Once("ItemHP", () => Item("ItemHP", TypeItemDrop.hp));
            p.itemShield = Kit.Once("ItemShield", () => Item("ItemShield", TypeItemDrop.shield));
            p.txtBuff = Kit.Once("TxtBuff", () => Kit.Prefab("TxtBuff", g => g.AddComponent<TextMesh>()));
            p.txtCoinInGame = Kit.Once("TxtCoin", () => Kit.Prefab("TxtCoin", g => g.AddComponent<TextMesh>()));
            // Only TxtShock carries fixed text. The other text prefabs are built with empty text.
            p.txtShock = Kit.Once("TxtShock", () => Kit.Prefab("TxtShock", g => g.AddComponent<TextMesh>().text = "Stun"));
            // The crit and lost-HP texts use TextMeshPro, while the buff, coin and stun texts use
            // the legacy TextMesh.
            p.txtCrit = Kit.Once("TxtCrit", () => Kit.Prefab("TxtCrit", g => g.AddComponent<TextMeshPro>()));
            p.txtLoseHpPlayer = Kit.Once("TxtLoseHpPlayer", () => Kit.Prefab("TxtLoseHpPlayer", g => g.AddComponent<TextMeshPro>()));
            p.txttLoseHp = Kit.Once("TxtLoseHp", () => Kit.Prefab("TxtLoseHp", g => g.AddComponent<TextMeshPro>()));
            return p;
        }

        /// <summary>A drop: thrown up, slowed by drag, falls to the ground (its solid box), taken once its glow
        /// (eff, which holds its trigger) comes on half a second later and touches the hero's pick-up area.</summary>
        static GameObject Item(string name, TypeItemDrop kind) => Kit.Prefab(name, g =>
        {
            g.AddComponent<SpriteRenderer>();
            // Linear drag of 6 damps both horizontal and vertical speed, so a thrown drop slows
            // quickly.
            g.AddComponent<Rigidbody2D>().drag = 6;
            // The solid box has no trigger flag, so it rests on the Land collider.
            g.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            var coin = g.AddComponent<CoinInGame>();
            coin.itemDrop = kind;
            Kit.Set(coin, "timetxt", 0.8f);
            // eff is created inactive, so its trigger box takes no contacts until that object is
            // activated.
            var eff = Kit.Go("eff", g.transform, false);
            var box = eff.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.5f, 0.5f);
            coin.eff = eff;
        });

        // ------------------------------------------------------------------ the canvas

        static CanvasGamePlay Canvas(out UIGamePlay ui, out InputControl input, out GameObject intro)
        {
            var canvas = Kit.Obj<CanvasGamePlay>("Canvas");
            var c = canvas.transform;
            // The engine Canvas component goes on the same object as CanvasGamePlay.
            canvas.gameObject.AddComponent<Canvas>();
            ui = Hud(c);
            input = Controls(c);
            // The array holds a single element: the controls root.
            canvas.parentControl = new[] { input.gameObject };
            // The direction hint, blood overlay, warning, dark covers and rate prompt all start
            // hidden.
            canvas.imgDirection = Label("imgDirection", c, "GO >>", false);
            canvas.imgBlood = Kit.Go("imgBlood", c, false);
            canvas.imgBlood.AddComponent<Image>();
            canvas.warning = Label("warning", c, "WARNING", false);
            canvas.imgDark = Kit.Go("imgDark", c, false);
            canvas.imgDark2 = Kit.Go("imgDark2", c, false);
            canvas.imgXich = Kit.Go("imgXich", c, false);
            canvas.rateObj = Label("Rate", c, "Enjoying the game? Rate us!", false);
            var buff = Kit.Obj<UIItemBuff>("ItemBuff", c);
            // Both buff icons start hidden under the ItemBuff object.
            buff.iconDamage = Kit.Go("iconDamage", buff.transform, false);
            buff.iconShield = Kit.Go("iconShield", buff.transform, false);
            canvas.uIItemBuff = buff;
            canvas.popupControl = Popups(c);
            // Intro returns its GameObject, which Build passes to SpawnManager.intro.
            intro = Intro(c);
            var loading = Kit.Obj<LoadingUI1>("Loading", c, false);
            loading.isLoading2 = true; // the second stage of the menu's load: the tip the menu chose
            canvas.loading = loading.gameObject;
            return canvas;
        }

        /// <summary>
        /// A label is a GameObject carrying a Text with the given string. It is active unless the
        /// caller passes false.
        /// </summary>
        static GameObject Label(string name, Transform parent, string text, bool active = true)
        {
            var g = Kit.Go(name, parent, active);
            g.AddComponent<Text>().text = text;
            return g;
        }

        /// <summary>
        /// Unlike Label, this returns the Text component and defaults to empty text, for fields
        /// typed as Text.
        /// </summary>
        static Text Text(string name, Transform parent, string text = "") => Label(name, parent, text).GetComponent<Text>();

        static UIGamePlay Hud(Transform c)
        {
            var ui = Kit.Obj<UIGamePlay>("HUD", c);
            var t = ui.transform;
            ui.effectBuff = Kit.Go("effectBuff", t, false);
            ui.imgHero = Kit.Obj<Image>("imgHero", t);
            ui.txtHero = Text("txtHero", t);
            ui.imgHp = Kit.Obj<Image>("imgHp", t);
            // A fill amount of 1 shows the HP bar full.
            ui.imgHp.fillAmount = 1;
            ui.comboHit = Kit.Go("ComboHit", t).transform;
            ui.comboHit.localPosition = new Vector3(783, 150, 0);
            // The combo count and its "Hits" caption are children of ComboHit, so moving ComboHit
            // moves both.
            ui.txtComboHit = Text("txtComboHit", ui.comboHit);
            Label("Label", ui.comboHit, "Hits");
            var wave = Kit.Obj<CanvasGroup>("Wave", t);
            Label("Label", wave.transform, "Wave");
            ui.txtWave = Text("txtWave", wave.transform);
            ui.imgClear = Label("imgClear", t, "Clear!").AddComponent<Image>();
            ui.finalWave = Label("finalWave", t, "Final Wave").AddComponent<Image>();
            // Passing true includes inactive children. This matters because Survival is created
            // inactive. With World as built here, the array holds the Far and Near layers.
            ui.repeatBG = Engine.Find("World/Survival").GetComponentsInChildren<RepeatBG>(true);
            return ui;
        }

        /// <summary>The on-screen controls; each is named as the ETC control PlayerInput polls.</summary>
        static InputControl Controls(Transform c)
        {
            var input = Kit.Obj<InputControl>("Controls", c);
            var t = input.transform;
            input.btnMoveLeft = Kit.Obj<ETCButton>("MoveLeft", t);
            input.btnMoveRight = Kit.Obj<ETCButton>("MoveRight", t);
            input.btnAtk = Kit.Obj<ETCButton>("Attack", t);
            // Only the move and attack buttons get an Image here. The dash and skill buttons get
            // theirs inside Cooldown.
            foreach (var b in new[] { input.btnMoveLeft, input.btnMoveRight, input.btnAtk }) b.gameObject.AddComponent<Image>();
            input.btnDash = Cooldown("Dash", t);
            input.btnSkills = new ButtonCooldown[5];
            // Object names are 1-based while indices are 0-based: btnSkills[0] is "Skill1" and
            // btnSkills[4] is "Skill5".
            for (int i = 0; i < 5; i++) input.btnSkills[i] = Cooldown("Skill" + (i + 1), t);
            input.imgSkill = new Image[3];
            // The three item-used images start hidden and are named ItemUsed1 to ItemUsed3.
            for (int i = 0; i < 3; i++) input.imgSkill[i] = Kit.Obj<Image>("ItemUsed" + (i + 1), t, false);
            return input;
        }

        static ButtonCooldown Cooldown(string name, Transform parent)
        {
            var g = Kit.Go(name, parent);
            g.AddComponent<Image>();
            var b = g.AddComponent<ButtonCooldown>();
            // The ButtonCooldown, its ETCButton and the Image share one GameObject. Only the
            // cooldown overlay is a child, and it starts hidden.
            b.btnSkill = g.AddComponent<ETCButton>();
            b.imgCoolDown = Kit.Obj<Image>("imgCoolDown", g.transform, false);
            return b;
        }

        static PopupControl Popups(Transform c)
        {
            var popups = Kit.Obj<PopupControl>("Popups", c);
            var t = popups.transform;
            popups.btnPause = Kit.Button("btnPause", t, "||");
            popups.win = Win(t);
            popups.gameover = Gameover(t);
            // MoreLive starts hidden. PopupControl holds it as a Transform, not as the UIMoreLive
            // component.
            var more = Kit.Obj<UIMoreLive>("MoreLive", t, false);
            Label("Text", more.transform, "Watch a video to revive?");
            more.btnYes = Kit.Button("btnYes", more.transform, "Revive");
            more.btnNo = Kit.Button("btnNo", more.transform, "No thanks");
            popups.goMoreLive = more.transform;
            popups.pause = Pause(t);
            return popups;
        }

        /// <summary>A popup's banner: the second child, a SkeletonGraphic (open, show, then idle looping).</summary>
        static string[] Banner(Transform popup, string name)
        {
            // The names are the banner name plus a suffix, for example "Victory" gives
            // "VictoryOpen", "VictoryShow" and "VictoryIdle".
            var names = new[] { name + "Open", name + "Show", name + "Idle" };
            var data = new SkeletonData(name);
            // The three animations are added in the order open, show, idle, with the values 0.3,
            // 0.6 and 1.
            data.AddAnimation(names[0], 0.3f); data.AddAnimation(names[1], 0.6f); data.AddAnimation(names[2], 1f);
            Kit.Obj<SkeletonGraphic>("Banner", popup).skeletonDataAsset = SkeletonDataAsset.Create(data);
            // Returning the names lets Result store them in the popup's aniShowWin field.
            return names;
        }

        /// <summary>A result popup (Win, Gameover), hidden: its panel (goLeft) with the level's name, and its banner.</summary>
        static Transform Result<T>(Transform parent, string banner, out T popup) where T : Component
        {
            // The object is named after the type ("Win" or "Gameover") and starts hidden.
            popup = Kit.Obj<T>(typeof(T).Name, parent, false);
            // The panel is created before Banner runs, which makes the banner the popup's second
            // child.
            var panel = Kit.Go("Panel", popup).transform;
            // Fields are named by string here, so the compiler does not check that both Win and
            // Gameover have goLeft, aniShowWin and txtLevel.
            Kit.Set(popup, "goLeft", panel);
            Kit.Set(popup, "aniShowWin", Banner(popup.transform, banner));
            Kit.Set(popup, "txtLevel", Text("txtLevel", panel));
            // Returning the panel lets Win and Gameover add their own texts and buttons inside it.
            return panel;
        }

        static Win Win(Transform parent)
        {
            var panel = Result(parent, "Victory", out Win win);
            win.txtExp = Text("txtExp", panel);
            win.sliderExp = Kit.Obj<Image>("sliderExp", panel);
            win.txtPercent = Text("txtPercent", panel);
            // The level-up text starts hidden. It is stored as its Text component.
            win.txtLevelUp = Label("txtLevelUp", panel, "Level up!", false).GetComponent<Text>();
            win.txtMaxHit = Text("txtMaxHit", panel);
            win.txtCoin = Text("txtCoin", panel);
            win.txtGem = Text("txtGem", panel);
            win.btnReward = Kit.Button("btnReward", panel, "x2 Reward");
            win.btnHome = Kit.Button("btnHome", panel, "Home");
            win.btnReplay = Kit.Button("btnReplay", panel, "Replay");
            win.btnNext = Kit.Button("btnNext", panel, "Next");
            win.txtWarning = Label("txtWarning", panel, "Your bag is full", false);
            win.listItemCollect = new ItemCollectWin[4];
            // Four reward slots. Each slot is a button with a hidden Item child that holds the
            // icon, and its ParticleSystem sits on the slot's own object.
            for (int i = 0; i < 4; i++)
            {
                var slot = Kit.Button("Slot" + i, panel);
                var item = Kit.Go("Item", slot.transform, false);
                win.listItemCollect[i] = new ItemCollectWin
                {
                    btn = slot, obj = item, iconItem = item.AddComponent<Image>(), eff = slot.gameObject.AddComponent<ParticleSystem>()
                };
            }
            // The detail view hangs from the Win object itself, not from the panel, and starts
            // hidden.
            win.detail = Kit.Obj<DetailItemWin>("Detail", win.transform, false);
            return win;
        }

        static Gameover Gameover(Transform parent)
        {
            var panel = Result(parent, "Defeat", out Gameover over);
            // The "Defeated by" caption is only a fixed label and is not stored in any field.
            Label("Killer", panel, "Defeated by");
            over.icon = Kit.Obj<Image>("icon", panel);
            over.txtNameEnemy = Text("txtNameEnemy", panel);
            over.txtHp = Text("txtHp", panel);
            over.txtDamage = Text("txtDamage", panel);
            over.txtRecord = Text("txtRecord", panel);
            over.txtHighRecord = Text("txtHighRecord", panel);
            over.txtGold = Text("txtGold", panel);
            over.btnReplay = Kit.Button("btnReplay", panel, "Replay");
            over.btnQuit = Kit.Button("btnQuit", panel, "Quit");
            return over;
        }

        static Pause Pause(Transform parent)
        {
            // Pause does not go through Result, so it has no banner. It sets goLeft directly
            // rather than through Kit.Set.
            var pause = Kit.Obj<Pause>("Pause", parent, false);
            var panel = Kit.Go("Panel", pause.transform).transform;
            pause.goLeft = panel;
            Label("Title", panel, "Paused");
            pause.txtLevel = Text("txtLevel", panel);
            pause.txtRecord = Text("txtRecord", panel);
            pause.txtHighRecord = Text("txtHighRecord", panel);
            pause.btnResume = Kit.Button("btnResume", panel, "Resume");
            pause.btnRestart = Kit.Button("btnRestart", panel, "Restart");
            pause.btnQuit = Kit.Button("btnQuit", panel, "Quit");
            pause.btnSound = Kit.Button("btnSound", panel, "Sound");
            pause.btnMusic = Kit.Button("btnMusic", panel, "Music");
            // An empty array, so the pause screen has zero rate buttons.
            pause.btnRate = new Button[0];
            return pause;
        }

        /// <summary>The gameplay tutorial: a panel a tap, then a countdown.</summary>
        static GameObject Intro(Transform c)
        {
            var intro = Kit.Obj<Intro>("Intro", c, false);
            var t = intro.transform;
            // The tap button lives inside fill, so it shows only while fill is active.
            intro.fill = Kit.Go("fill", t, false);
            intro.btnClick = Kit.Button("btnClick", intro.fill.transform, "Tap to continue");
            // The five step labels start hidden. txtCount is built active, but it appears only
            // once the inactive Intro root is shown.
            intro.introMove1 = Label("introMove1", t, "Hold the arrows to move", false);
            intro.introMove2 = Label("introMove2", t, "Walk right into the arena", false);
            intro.introAtk = Label("introAtk", t, "Hold Attack to strike: up to 5 hits", false);
            intro.introDash = Label("introDash", t, "Dash to dodge", false);
            intro.introSkill = Label("introSkill", t, "Use your skills", false);
            intro.txtCount = Text("txtCount", t);
            return intro.gameObject;
        }
    }
}
