// Scene 0, the menu, as its scene file holds it: the persistent managers (Managers.cs), the camera,
// the menu canvas with the home screen and its story, the loading screen, the level map with its
// stage pages and the briefing, the daily gift, gift codes, settings, achievements, the starter pack
// and the ads test panel. The equipment, bag, shop, currency and hero-shop screens are MenuItems.cs's
// (BuildItems). Panels start hidden, the home shows; Kit.WireScene fills the leaf parts at the end.
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    public static partial class Menu
    {
        /// <summary>
        /// Each stage page gets this many level buttons, named "1" to "10". Index 9, the last one,
        /// is the boss level. The map's line array is sized one smaller, at 9, one line for each
        /// gap between buttons.
        /// </summary>
        public const int LevelsPerStage = 10;

        /// <summary>
        /// The order of calls matters. Managers.Build must run first, because BuildItems reads the
        /// hero list through Kit.Find&lt;DataControl&gt;().dataHero. Map must run before GiftCodes
        /// and StarterPack, which write into the SelectLevel it returns. BuildItems must run before
        /// ShopIntro, which needs canvas.shopUI. Kit.WireScene runs last so it can reach every
        /// object made above.
        /// </summary>
        public static void Build()
        {
            Managers.Build();
            // Unity's Camera.main finds the camera through the "MainCamera" tag, so the tag has to
            // be set here.
            Kit.Obj<Camera>("MainCamera").tag = "MainCamera";
            EventSystem.current = Kit.Obj<EventSystem>("EventSystem");
            var canvas = Kit.Obj<CanvasMenu>("Canvas");
            // The Canvas component goes on the same object as CanvasMenu, so every panel parented
            // to c sits under that canvas.
            canvas.gameObject.AddComponent<Canvas>();
            var c = canvas.transform;

            var top = Kit.Go("TopBar", c).transform;
            // Each counter starts as a one-element array holding only the top bar's text. Later,
            // ItemScreens.Counters appends the Coin and Gem texts of the equipment and shop
            // screens to these arrays, so all the counters get filled together.
            canvas.txtCoin = new[] { Txt("txtCoin", top) };
            canvas.txtGem = new[] { Txt("txtGem", top) };
            canvas.btnAddGem = new[] { Kit.Button("btnAddGem", top) };

            canvas.home = Home(c).gameObject;
            canvas.loading = Kit.Obj<LoadingUI>("Loading", c, false).gameObject;
            canvas.selectLevel = Map(c);
            canvas.giftUI = Gift(c);
            canvas.questUI = Quest(c);
            canvas.settingUI = Setting(c).gameObject;
            canvas.goIntro = Kit.Obj<IntroUI>("Intro", c, false).gameObject;
            canvas.ResultGiftCodeUI = GiftCodes(c, canvas.selectLevel);
            StarterPack(c, canvas.selectLevel);
            canvas.dialogVideo = Kit.Go("dialogVideo", c, false);
            canvas.gemVideo = 5; // what an add-gem button's video pays
            Kit.Button("btnClose", canvas.dialogVideo.transform).onClick.AddListener(() => canvas.dialogVideo.SetActive(false));
            canvas.exit = Kit.Go("exit", c, false);
            Kit.Obj<SelectHero>("SelectHero", c, false); // the older hero picker, which nothing opens
            TestPanel(c);
            BuildItems(canvas);
            canvas.shopUI.introShop = ShopIntro(canvas.shopUI.transform);
            Kit.WireScene();
        }

        static Text Txt(string name, Component parent) => Kit.Obj<Text>(name, parent);

        /// <summary>
        /// Builds skeleton data in code from a list of (name, length, events) entries and wraps it
        /// in an asset. Each event is a name paired with the time in seconds at which it fires
        /// within its animation.
        /// </summary>
        static SkeletonDataAsset Skeleton(string name, params (string anim, float length, (string, float)[] events)[] anims)
        {
            var data = new SkeletonData(name);
            foreach (var a in anims) data.AddAnimation(a.anim, a.length, a.events);
            return SkeletonDataAsset.Create(data);
        }

        static HomeUI Home(Transform c)
        {
            var home = Kit.Obj<HomeUI>("Home", c);
            home.aniStart = "start";
            home.aniLoop = "loop";
            home.eventHide = "hide";
            home.ani = Kit.Obj<SkeletonGraphic>("Title", home);
            // The "start" animation lasts 1 s and fires "hide" at 0.8 s, which is the event named
            // by eventHide. The "loop" animation fires no events.
            home.ani.skeletonDataAsset = Skeleton("Title", ("start", 1f, new[] { ("hide", 0.8f) }), ("loop", 1f, new (string, float)[0]));
            home.logo = Kit.Go("logo", home);
            home.effectLogo = home.logo.AddComponent<_2dxFX_Shiny_Reflect>();
            home.btnPlay = Kit.Button("btnPlay", home);
            // The left buttons fade in at 1.6 s, when Rate and More get their listeners.
            home.btnRate = Kit.Button("btnRate", home, active: false);
            home.btnMore = Kit.Button("btnMore", home, active: false);
            home.buttonLeft = new[] { home.btnRate.gameObject, home.btnMore.gameObject };
            var story = Kit.Obj<IntroStory>("Story", home, false);
            story.time = 1f;
            // The story pages are made in order as Page1 to Page6, and listStory keeps that order.
            story.listStory = Enumerable.Range(1, 6).Select(i => Kit.Obj<Image>("Page" + i, story)).ToArray();
            story.btnClose = Kit.Button("btnSkip", story);
            home.story = story.gameObject;
            return home;
        }

        /// <summary>The level map: one stage page per stage of the bundled map, each with its level buttons "1".."10".</summary>
        static SelectLevel Map(Transform c)
        {
            var sel = Kit.Obj<SelectLevel>("SelectLevel", c, false);
            sel.gameObject.AddComponent<SwipeManager>();
            // The stage count comes from the DataMap text asset in Resources, not from the Data
            // folder that Managers reads. If listStage is empty, the loop below makes no pages and
            // bgSelect is sized 0.
            var stages = JsonUtility.FromJson<DataListMap>(Resources.Load<TextAsset>("Data/DataMap").text).listStage.Count;
            sel.listStage = Kit.Go("listStage", sel).transform;
            for (int s = 0; s < stages; s++)
            {
                var stage = Kit.Obj<StageInfo>("Stage" + (s + 1), sel.listStage);
                stage.tag = "UI"; // swipes page the map while the pointer is over a page
                stage.listLevel = new MapInfo[LevelsPerStage];
                for (int l = 0; l < LevelsPerStage; l++)
                {
                    // The button named "l + 1" is stored at listLevel[l], so button "1" is at
                    // index 0.
                    var level = stage.listLevel[l] = Kit.Obj<MapInfo>((l + 1).ToString(), stage);
                    level.gameObject.AddComponent<Button>();
                    level.gameObject.AddComponent<CanvasGroup>();
                    level.isBoss = l == LevelsPerStage - 1;
                    // The buttons alternate between low and high positions, 100 apart
                    // horizontally. For example, l=0 goes to (-450, -60), l=1 to (-350, 60), and
                    // l=9 to (450, 60). The ten buttons span -450 to 450.
                    level.transform.localPosition = new Vector3(-450 + 100 * l, l % 2 == 0 ? -60 : 60, 0);
                    level.txtlevel = Txt("txtlevel", level);
                }
            }
            sel.curTransformSelect = Kit.Obj<Image>("curSelect", sel).transform;
            sel.parentDot = Kit.Go("parentDot", sel).transform;
            // The dot prefab is made through Kit.Once under the key "Dot", the same caching
            // Managers.Asset uses. The builder lambda therefore runs only for the first request of
            // that key.
            sel.prefabDot = Kit.Once("Dot", () => Kit.Prefab("Dot", g => g.AddComponent<Image>()));
            // Kit.Size sizes the arrays the scripts index: one bgSelect per stage, one listLine
            // per gap between the 10 level buttons, and a single btnAddGem.
            Kit.Size(sel, "bgSelect", stages);
            Kit.Size(sel, "listLine", LevelsPerStage - 1);
            Kit.Size(sel, "btnAddGem", 1);
            sel.btnShop2 = Kit.Button("btnShop2", sel, active: false);
            sel.btnEquipment2 = Kit.Button("btnEquipment2", sel, active: false);
            sel.MissionTargetUI = Briefing(sel.transform);
            return sel;
        }

        static MissionTargetUI Briefing(Transform parent)
        {
            var m = Kit.Obj<MissionTargetUI>("MissionTargetUI", parent, false);
            m.txtRewardCoin = Txt("txtRewardCoin", Kit.Go("Reward", m).transform);
            m.txtRewardGem = Txt("txtRewardGem", m.txtRewardCoin.transform.parent);
            m.txtWave = Txt("txtWave", Kit.Go("Wave", m).transform);
            // Range(1, 5) casts the values 1 to 5 to HeroType, making preview objects Hero1 to
            // Hero5. Each one gets the same three skin names.
            m.listPlayer = Enumerable.Range(1, 5).Select(h => new EquipPlayerInfo
            {
                heroType = (HeroType)h,
                ani = Kit.Obj<SkeletonGraphic>("Hero" + h, m),
                skin = new[] { "skin0", "skin1", "skin2" },
            }).ToArray();
            // There are three skill entries and three slots, which matches btnChangeEquip being
            // sized 3.
            m.listSkill = Enumerable.Range(0, 3).Select(i => Kit.Obj<MissionSkillUI>("Skill" + i, m)).ToList();
            Kit.Size(m, "btnChangeEquip", 3);
            Kit.Size(m, "btnChangeSkill", 1);
            m.slotInfo = Enumerable.Range(0, 3).Select(i =>
            {
                var slot = Kit.Obj<Image>("Slot" + i, m);
                // The slot's Button is added to the slot's own Image object, not to a child. So
                // the whole slot frame is the click target, and imgIcon and txtLevel sit under it.
                return new SlotInfo { go = slot.gameObject, imgIcon = Kit.Obj<Image>("imgIcon", slot), txtLevel = Txt("txtLevel", slot), btnSlot = slot.gameObject.AddComponent<Button>() };
            }).ToArray();
            return m;
        }

        /// <summary>The 28-day calendar: coins most days, gems each 7th day, an item each 4th of a week.</summary>
        static Gift Gift(Transform c)
        {
            var gift = Kit.Obj<Gift>("Gift", c, false);
            gift.totalDay = 28;
            gift.timeReset = 24;
            Kit.Size(gift, "iconReward", 3);
            gift.giftInfo = Enumerable.Range(1, gift.totalDay).Select(d =>
            {
                var day = Kit.Obj<GiftInfo>("Day" + d, gift);
                // Days that are a multiple of 7 give gems, days that leave remainder 4 give an
                // item, and all other days give coins. Over 28 days that makes gem days 7, 14, 21
                // and 28, and item days 4, 11, 18 and 25.
                day.typeDailyGift = d % 7 == 0 ? TypeDailyGift.gem : d % 7 == 4 ? TypeDailyGift.item : TypeDailyGift.coin;
                // Values depend on the week number, d / 7 with integer division. For example, day
                // 7 gives 10 gems and day 28 gives 40. Day 1 gives 100 coins, day 8 gives 200 and
                // day 27 gives 400. An item day is always worth 1.
                day.value = d % 7 == 0 ? 10 * (d / 7) : d % 7 == 4 ? 1 : 100 * (1 + d / 7);
                day.isItem = day.typeDailyGift == TypeDailyGift.item;
                day.typeItem = TypeItem.WeaponSword;
                // The normal and rare ratios add up to 100.
                day.ratioNormal = 80;
                day.ratioRare = 20;
                return day;
            }).ToArray();
            // The claim popup starts hidden. Its image, value text and Get button are created
            // under it so they show and hide together with it.
            gift.popupClame = Kit.Go("popupClame", gift, false);
            gift.imgItem = Kit.Obj<Image>("imgItem", gift.popupClame.transform);
            gift.txtValue2 = Txt("txtValue2", gift.popupClame.transform);
            gift.btnGet = Kit.Button("btnGet", gift.popupClame.transform);
            return gift;
        }

        static Quest Quest(Transform c)
        {
            var quest = Kit.Obj<Quest>("Quest", c, false);
            // The prefab is cached under "QuestInfo". GetComponent takes the QuestInfo script that
            // the prefab builder added to its root.
            quest.questPrefab = Kit.Once("QuestInfo", () => Kit.Prefab("QuestInfo", g => g.AddComponent<QuestInfo>())).GetComponent<QuestInfo>();
            return quest;
        }

        static SettingUI Setting(Transform c)
        {
            var setting = Kit.Obj<SettingUI>("Setting", c, false);
            setting.btnSound = Kit.Button("btnSound", setting);
            setting.btnMusic = Kit.Button("btnMusic", setting);
            return setting;
        }

        /// <summary>The gift-code panel the map opens (GiftCodeManager, with its notice beside it), the older offline panel
        /// (GiftCodeUI, which nothing opens) and the result popup; returns the result popup.</summary>
        static Transform GiftCodes(Transform c, SelectLevel sel)
        {
            var code = Kit.Obj<GiftCodeManager>("GiftCode", c, false);
            // The two fields named _input and _btnConfirm are filled by name through Kit.Set
            // rather than by direct assignment like the other fields.
            Kit.Set(code, "_input", Kit.Obj<InputField>("input", code));
            // With a target and a method name, Kit.Button sends the click to that method on the
            // GiftCodeManager. The same form is used for Cancel and GetGiftCode below.
            Kit.Set(code, "_btnConfirm", Kit.Button("btnConfirm", code, code, "OnButtonConfirmClick"));
            Kit.Button("btnCancel", code, code, "ButtonCancel");
            Kit.Button("btnGetGiftCode", code, code, "GetGiftCode");
            // The notice is a child of the canvas, beside the gift-code panel rather than inside
            // it.
            code.txtGift = Txt("GiftCodeNotice", c).transform;
            sel.GiftCodeUI = code.transform;

            var old = Kit.Obj<GiftCodeUI>("GiftCodeOffline", c, false);
            old.txtGift = Txt("txtGift", old).transform;

            var result = Kit.Obj<ResultGiftCode>("ResultGiftCode", c, false);
            // The result popup gets two row parents, Row1 and Row2. Its item prefab is cached
            // under "ItemGiftCode" in the same way as the dots.
            result.parent = new[] { Kit.Go("Row1", result).transform, Kit.Go("Row2", result).transform };
            result.item = Kit.Once("ItemGiftCode", () => Kit.Prefab("ItemGiftCode", g => g.AddComponent<ItemGiftCodeInfo>()));
            Kit.Button("btnClose", result, result, "Close");
            return result.transform;
        }

        /// <summary>The offer (its pack tile is paid through the store's purchase button) and the result.</summary>
        static void StarterPack(Transform c, SelectLevel sel)
        {
            var pack = Kit.Obj<StarterPackUI>("StarterPack", c, false);
            pack.content = Kit.Go("content", pack).transform;
            // ItemScreens.Tile gives a starterPack tile the store's purchase button. A completed
            // purchase calls the tile's BuySucess.
            ItemScreens.Tile("Pack", pack.content, TypeInApp.starterPack);
            sel.starterpackUI = pack.transform;
            sel.starterPackResultUI = Kit.Obj<StarterPackResult>("StarterPackResult", c, false).transform;
        }

        static void TestPanel(Transform c)
        {
            var test = Kit.Obj<TestAPI>("TestAPI", c);
            // Each test button is named after the TestAPI method its click calls.
            foreach (var m in new[] { "ShowBanner", "HideBanner", "ShowFull", "ShowReward", "GotoGame", "GotoStore" }) Kit.Button(m, test, test, m);
        }

        /// <summary>The shop tutorial, on the shop (which shows it while IntroStart is 2).</summary>
        static GameObject ShopIntro(Transform shop)
        {
            var intro = Kit.Obj<IntroShop>("IntroShop", shop, false);
            // introTab is sized to 3 entries, as the tutorial indexes them.
            Kit.Size(intro, "introTab", 3);
            return intro.gameObject;
        }
    }
}
