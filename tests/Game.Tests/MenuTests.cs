/*
 * Drives the menu scene through a test host. Tests write save files or player prefs, load scene 0,
 * advance time with Run and tap UI objects by hierarchy path. They then check the visible texts,
 * the active scene and the JSON saves in Dir. The helpers turn paths into GameObjects and
 * components and re-read the saves, so assertions see what the game itself wrote. Open and OpenMap
 * fix the order most tests need: prefs before the scene loads, a wait past the title's delay, then
 * Play. The first group of tests follows the player's jobs; the later group pins down rules on
 * spending and on finishing stages.
 */
using System;
using System.IO;
using System.Linq;
using extension;
using Play;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The menu's jobs, from scene 0 as play builds it, through the player's taps; then the rules they rest on.</summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Hierarchy path prefixes, each ending in a slash so a child's name can be appended;
        /// Briefing sits under the map's canvas, and Level1 is the first level button of the first
        /// stage page.
        /// </summary>
        const string Home = "Canvas/Home/";
        const string Map = "Canvas/SelectLevel/";
        const string Briefing = Map + "MissionTargetUI/";
        const string Level1 = Map + "listStage/Stage1/1";

        /// <summary>Scene 0 on this save, past the title (Play is enabled after 1 s).</summary>
        void Open(int introStart = -1)
        {
            // Only a non-negative value is written, so the default -1 keeps whatever IntroStart
            // the save holds: on a fresh save that is the first-run story path. It must be set
            // before LoadScene, because the tests with 1 and 3 show the menu choosing its path
            // from it when the scene starts.
            if (introStart >= 0) PlayerPrefs.SetInt("IntroStart", introStart);
            Engine.LoadScene(0);
            // 1.1 s clears the title's one-second delay; the first test shows Play still disabled
            // at 0.5 s and enabled at 1.1 s.
            Run(1.1f);
        }

        /// <summary>Scene 0 after the tutorials, on the level map.</summary>
        void OpenMap()
        {
            // 3 is the value the menu's tutorial leaves when it ends (the tutorial test checks
            // this), so Play here goes straight to the level map instead of the story or the
            // tutorial panels.
            Open(3);
            Tap(Home + "btnPlay");
            // Gives the map's opening time to finish before tests tap its level buttons.
            Run(1f);
        }

        /// <summary>A tap, then the press animation that runs the handler.</summary>
        static void Tap(string path) { Host.Tap(path); Run(0.1f); }

        static void Type(string path, string text) => Host.Type(path, text);
        /// <summary>
        /// activeInHierarchy, so an object under a hidden parent reads as off even if its own flag
        /// is on.
        /// </summary>
        static bool On(string path) => Host.At(path).activeInHierarchy;
        static string Text(string path) => Host.At(path).GetComponent<Text>().text;
        /// <summary>
        /// Reads Selectable.interactable, so a button that is visible but greyed out reads false.
        /// </summary>
        static bool Enabled(string path) => Host.At(path).GetComponent<Selectable>().interactable;
        /// <summary>
        /// Reads the raw JSON from the save directory; File.ReadAllText throws when the file is
        /// absent, which is why the spend test checks File.Exists instead.
        /// </summary>
        string Save(string file) => File.ReadAllText(Path.Combine(Dir, file));
        void Write(string file, string json) => File.WriteAllText(Path.Combine(Dir, file), json);
        /// <summary>
        /// Each call re-reads and parses the file with JsonUtility, so the value reflects the
        /// latest write rather than a cached copy.
        /// </summary>
        DataCoin Wallet() => JsonUtility.FromJson<DataCoin>(Save("DataCoin.json"));
        DataListMap MapSave() => JsonUtility.FromJson<DataListMap>(Save("DataMap.json"));
        DataItem2 Bag() => JsonUtility.FromJson<DataItem2>(Save("DataItem.json"));
        /// <summary>
        /// "n0" formats with group separators and no decimals, e.g. 2500 becomes "2,500" in an
        /// English culture; comparing against this instead of a literal keeps the test on the
        /// current culture.
        /// </summary>
        static string N(long n) => n.ToString("n0");

        /// <summary>The map save with the stage's levels before `open` done and level `open` open (1-based; the stage from 0).</summary>
        void WriteMap(int open, int stage = 0)
        {
            // Starts null and is filled through ref; the loop below dereferences it, so the loader
            // must hand back a map whose stage holds at least `open` levels.
            DataListMap map = null;
            Utils.LoadGameData("DataMap.json", ref map);
            // Levels 0 to open-2 get status 2 (done) and index open-1 gets 1 (open). Example: open
            // 3 gives statuses 2, 2, 1, so button 3 is enabled and button 4 is not. Levels from
            // `open` on keep their loaded status.
            for (int l = 0; l < open; l++) map.listStage[stage].listLevel[l].status = l < open - 1 ? 2 : 1;
            // Tests call this before opening the map, or before re-selecting a shop item, so the
            // menu reads the new progress on its next look.
            Utils.SaveData("DataMap.json", map);
        }

        /// <summary>What Win does with a won level: the map save moves on, and Next asks for the map again.</summary>
        static void WinAndNext()
        {
            DataListMap map = null;
            // The same extra arguments are passed to the load here and the save below, so the file
            // is read and written the same way the game does after a win.
            Utils.LoadGameData("DataMap.json", ref map, "pass");
            // Advances from the stage and level MapControl holds, which the last briefing set, so
            // a level must have been opened before this is called.
            map.OpenNextMap(MapControl.Ins.stage, MapControl.Ins.level, false);
            Utils.SaveData("DataMap.json", map, true, "pass");
            // Set before the reload, so the menu opens on the following level's briefing instead
            // of the home screen.
            MapControl.Ins.isNextMap = true;
            Engine.LoadScene(0);
            Run(0.5f);
        }

        /// <summary>
        /// Each test ends with this, so any error the engine recorded during the taps fails the
        /// test even when every other assertion passed.
        /// </summary>
        void NoErrors() => Assert.Empty(Engine.Errors);

        // ------------------------------------------------------------------ the jobs

        [Fact]
        public void OpeningTheMenuPlaysTheTitleAndMusicAndShowsTheSavedWallet()
        {
            // Written before the load so the top bar shows this wallet: 2500 appears with a group
            // separator, 7 gems plain.
            Write("DataCoin.json", "{\"coin\":2500,\"gem\":7}");
            Engine.LoadScene(0);
            Run(0.5f);
            // At 0.5 s the title's delay has not elapsed; after 0.6 s more (1.1 s in all) Play is
            // enabled and the logo shown.
            Assert.False(Enabled(Home + "btnPlay"));
            Assert.False(On(Home + "logo"));
            Run(0.6f);
            Assert.True(Enabled(Home + "btnPlay"));
            Assert.True(On(Home + "logo"));
            Assert.Equal(N(2500), Text("Canvas/TopBar/txtCoin"));
            Assert.Equal("7", Text("Canvas/TopBar/txtGem"));
            // TrimEnd drops the trailing slash so the path names the SelectLevel object itself,
            // which stays hidden on the home screen.
            Assert.False(On(Map.TrimEnd('/')));
            NoErrors();
        }

        [Fact]
        public void FirstRunPlayShowsStoryWhoseSkipLoadsTheTutorialScene()
        {
            // No argument leaves a fresh save's IntroStart untouched, so Play takes the first-run
            // path into the story.
            Open();
            Tap(Home + "btnPlay");
            Assert.True(On(Home + "Story"));
            // Skip stays hidden while the story plays; after 6.6 s it is shown, and tapping it
            // loads scene 1.
            Assert.False(On(Home + "Story/btnSkip"));
            Run(6.6f);
            Tap(Home + "Story/btnSkip");
            Assert.Equal(1, Engine.ActiveScene);
            NoErrors();
        }

        [Fact]
        public void AfterTheTutorialPlayOpensTheMapWhoseFirstLevelBriefingStartsTheLevel()
        {
            // IntroStart 1 skips the story, so Play opens the level map directly.
            Open(introStart: 1);
            Tap(Home + "btnPlay");
            Assert.True(On(Map + "listStage/Stage1"));
            Assert.Equal("1-1", Text(Level1 + "/txtlevel"));
            // On a new map only level 1 is open, so the second level's button is not interactable.
            Assert.False(Enabled(Map + "listStage/Stage1/2"));
            Tap(Level1);
            Assert.Equal("Level 1 - Stage 1", Text(Briefing + "txtLevel"));
            // Level 1 pays 100 coins; the rule tests below show 550 for stage 1's tenth level and
            // 1050 for stage 2's.
            Assert.Equal("100", Text(Briefing + "Reward/txtRewardCoin"));
            // The Text component is captured before Play because the check reads the menu's
            // loading text after the scene has switched.
            var tip = Host.At("Canvas/Loading/txtTip").GetComponent<Text>();
            Tap(Briefing + "btnPlay");
            Assert.Equal(1, Engine.ActiveScene);
            // Saves store zero-based indices, so "Level 1 - Stage 1" on screen is stored as map 0,
            // stage 0.
            Assert.Contains("\"currentMapPlaying\":0,\"currentStage\":0", Save("DataMap.json"));
            // The menu's tip is the line at index indexTextTip of the TextLoading resource, split
            // on newlines and prefixed with "TIP: ".
            var tips = Resources.Load<TextAsset>("TextLoading").text.Split('\n');
            Assert.Equal("TIP: " + tips[PlayerPrefs.GetInt("indexTextTip")], tip.text);
            tips = Resources.Load<TextAsset>("TextTip").text.Split('\n'); // the level's loading: the same tip's place
            Assert.Equal("TIP: " + tips[PlayerPrefs.GetInt("indexTextTip")], Text("Canvas/Loading/txtTip"));
            NoErrors();
        }

        [Fact]
        public void BackFromTheTutorialLevelTheMenuTutorialStepsThroughItsPanels()
        {
            Open(introStart: 1);
            // Loading scene 0 a second time with IntroStart 1 opens the map under the intro
            // overlay and raises IntroStart to 2.
            Engine.LoadScene(0); // the tutorial level ends by loading the menu again
            Run(0.2f);
            Assert.True(On(Map + "listStage"));
            Assert.True(On("Canvas/Intro/introHome"));
            Assert.Equal(2, PlayerPrefs.GetInt("IntroStart"));
            // Each btnClick tap shows the next panel in this order; the half second between taps
            // lets each panel's animation settle.
            foreach (var panel in new[] { "introEquip", "introShop", "introGift", "introAchie" })
            {
                Tap("Canvas/Intro/btnClick");
                Assert.True(On("Canvas/Intro/" + panel));
                Run(0.5f);
            }
            Tap("Canvas/Intro/btnClick");
            Assert.False(On("Canvas/Intro"));
            // After the last panel the intro closes and leaves a hint on the map, which stays up
            // while the equipment opens.
            Assert.True(On(Map + "introUpgradeShop"));
            Tap(Map + "btnEquipment2");
            Assert.True(On("Canvas/Equip"));
            // Opening the shop from the map clears the hint; the shop then runs its own intro, one
            // tab per tap, three tabs in all.
            Tap(Map + "btnShop2");
            Assert.False(On(Map + "introUpgradeShop"));
            for (int i = 0; i < 3; i++)
            {
                Assert.True(On("Canvas/Shop/IntroShop/introTab" + i));
                Tap("Canvas/Shop/IntroShop/btnClick");
                Run(1f);
            }
            Assert.False(On("Canvas/Shop/IntroShop"));
            // The shop intro's end sets IntroStart to 3, the value OpenMap writes to skip every
            // tutorial.
            Assert.Equal(3, PlayerPrefs.GetInt("IntroStart"));
            NoErrors();
        }

        [Fact]
        public void TheMapShowsTheSavedProgressAndPagesByArrowsAndSwipes()
        {
            // Levels 1 and 2 done and 3 open, so buttons up to 3 are enabled and 4 is not.
            WriteMap(open: 3);
            OpenMap();
            Assert.True(Enabled(Map + "listStage/Stage1/3"));
            Assert.False(Enabled(Map + "listStage/Stage1/4"));
            Assert.Equal("Stage 1", Text(Map + "txtStage"));
            // Two stage pages: the previous arrow is hidden on the first and the next arrow on the
            // second.
            Assert.False(On(Map + "btnPre"));
            Tap(Map + "btnNext");
            Assert.True(On(Map + "listStage/Stage2"));
            Assert.False(On(Map + "listStage/Stage1"));
            // Stage 2's first level stays locked because stage 1 is not finished.
            Assert.False(Enabled(Map + "listStage/Stage2/1"));
            Assert.Equal("Stage 2", Text(Map + "txtStage"));
            Assert.False(On(Map + "btnNext"));
            // A positive 300 drags rightward, which turns back one page, just as btnPre would.
            Host.Swipe(Map + "listStage/Stage2/1", 300); // a drag to the right: the previous page
            Assert.True(On(Map + "listStage/Stage1"));
            Assert.Equal("Stage 1", Text(Map + "txtStage"));
            // Left on the second page, the map opens again on the current stage with its background.
            Tap(Map + "btnNext");
            Tap(Map + "btnBack");
            Run(1f);
            Tap(Home + "btnPlay");
            var sel = CanvasMenu.Ins.selectLevel;
            Assert.True(On(Map + "listStage/Stage1"));
            // The background comes back as bgSelect[0], the sprite for stage index 0, matching the
            // page the map reopened on.
            Assert.Same(sel.bgSelect[0], sel.imgBgSelect.sprite);
            NoErrors();
        }

        [Fact]
        public void TheBriefingShowsTheChosenSkillsAndItsCancelReturnsToTheMap()
        {
            // With this pref the briefing marks skill slot 0 in use and leaves slot 1 unmarked, as
            // the asserts below check.
            PlayerPrefs.SetInt("Skill2use", 2);
            OpenMap();
            Tap(Level1);
            Assert.Equal("Knight", Text(Briefing + "txtNameHero"));
            Assert.StartsWith("Damage : ", Text(Briefing + "txtDamage"));
            Assert.True(On(Briefing + "Skill0/go"));
            Assert.False(On(Briefing + "Skill1/go"));
            // Opening a briefing sets a pref keyed by the zero-based stage and level to 1 and logs
            // an analytics event with the same indices.
            Assert.Equal(1, PlayerPrefs.GetInt("Stage0level0"));
            Assert.Contains("FirebaseAnalytics.LogEvent Playing Stage 0 level 0", Log.ToString());
            // Each change button opens its own panel (heroes, skills, equipment); closing the shop
            // returns to the still-open briefing.
            Tap(Briefing + "btnChangeHero");
            Assert.True(On("Canvas/Shop/Heroes"));
            Tap("Canvas/Shop/btnClose");
            Tap(Briefing + "btnChangeSkill0");
            Assert.True(On("Canvas/Shop/Skills"));
            Tap("Canvas/Shop/btnClose");
            Tap(Briefing + "btnChangeEquip0");
            Assert.True(On("Canvas/Equip"));
            Tap(Briefing + "btnCancel");
            // Cancel hides only the briefing; the map and its level buttons stay shown.
            Assert.False(On(Briefing.TrimEnd('/')));
            Assert.True(On(Level1));
            NoErrors();
        }

        [Fact]
        public void SurvivalShowsTheWaveRecordAndStartsTheLevelInSurvivalMode()
        {
            // LastWave is the survival record the survival briefing prints as "Wave 7".
            PlayerPrefs.SetInt("LastWave", 7);
            OpenMap();
            Tap(Map + "btnSurvivalMode");
            Assert.Equal("Wave 7", Text(Briefing + "Wave/txtWave"));
            // The survival briefing hides the coin reward block that level briefings show.
            Assert.False(On(Briefing + "Reward"));
            Tap(Briefing + "btnPlay");
            Assert.Equal(1, Engine.ActiveScene);
            // Play from here loads scene 1 with MapControl's mode set to survival, which is how
            // the level scene knows the mode.
            Assert.Equal(ModeGame.Servival, MapControl.Ins.modeGame);
            NoErrors();
        }

        [Fact]
        public void AfterAWinTheMapOpensOnTheNextLevelsBriefing()
        {
            OpenMap();
            Tap(Level1);
            // Level 1's briefing set MapControl's stage and level, which WinAndNext advances.
            WinAndNext();
            Assert.True(On(Briefing.TrimEnd('/')));
            Assert.Equal("Level 2 - Stage 1", Text(Briefing + "txtLevel"));
            Assert.True(Enabled(Map + "listStage/Stage1/2"));
            // The won level's status becomes 2 (done) and the next level's button is enabled.
            Assert.Equal(2, MapSave().listStage[0].listLevel[0].status);
            NoErrors();
        }

        [Fact]
        public void TheDailyGiftPaysTodaysCoinsOnce()
        {
            OpenMap();
            Tap(Map + "btnGift");
            // The gift panel builds 28 day entries; on a new save the marker sits on day 1.
            Assert.Equal(28, Host.At("Canvas/Gift").GetComponentsInChildren<GiftInfo>().Length);
            Assert.Equal("Day 1", Text("Canvas/Gift/Day1/txtDay"));
            Assert.True(On("Canvas/Gift/Day1/currentPath"));
            Tap("Canvas/Gift/btnClame");
            Assert.Equal("+100", Text("Canvas/Gift/popupClame/txtValue2"));
            Tap("Canvas/Gift/popupClame/btnGet");
            Assert.False(On("Canvas/Gift"));
            // A new save starts with 1000 coins, so day 1's 100 coins make 1100, saved and shown.
            Assert.Equal(1100, Wallet().coin);
            Assert.Equal(N(1100), Text("Canvas/TopBar/txtCoin"));
            Tap(Map + "btnGift");
            // On a second opening the same day the claim button is disabled and day 1 carries its
            // tick.
            Assert.False(Enabled("Canvas/Gift/btnClame"));
            Assert.True(On("Canvas/Gift/Day1/imgTick"));
            NoErrors();
        }

        [Fact]
        public void AGiftCodePaysOnceAndTheResultShowsOnlyItsOwnRewards()
        {
            var config = Path.Combine(Dir, "remote.json");
            // The remote value holds one code per line; each line is the code followed by
            // dash-separated rewards. The asserts below trace HELLO to 50 gems, 100 coins and two
            // Rare items with id2 1, and SMALL to 5 coins.
            File.WriteAllText(config, "{\"GiftCode_Shadow_1\":\"HELLO-gem+50-coin+100-vkr1+2\\nSMALL-coin+5\"}");
            // Points the remote config lookup at the local file; the finally block clears it so no
            // other test reads this config.
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", config);
            try
            {
                OpenMap();
                Tap(Map + "btnGiftCode");
                    // Confirm stays disabled until something is typed.
                    Assert.False(Enabled("Canvas/GiftCode/btnConfirm"));
                // Lowercase "hello" is rejected, so code matching is case-sensitive.
                Type("Canvas/GiftCode/input", "hello");
                Tap("Canvas/GiftCode/btnConfirm");
                Assert.Equal("Invalid gift code!", Text("Canvas/GiftCodeNotice"));
                Type("Canvas/GiftCode/input", "HELLO");
                Tap("Canvas/GiftCode/btnConfirm");
                Assert.Equal("Done", Text("Canvas/GiftCodeNotice"));
                Assert.False(On("Canvas/GiftCode"));
                // The result row holds one child per reward of the code used: three for HELLO
                // here, one for SMALL later, so earlier rows are not kept.
                Assert.Equal(3, Host.At("Canvas/ResultGiftCode/Row1").transform.childCount);
                // 1000 coins plus 100 and 0 gems plus 50.
                Assert.Equal((1100L, 50L), (Wallet().coin, Wallet().gem));
                Assert.Equal("50", Text("Canvas/TopBar/txtGem"));
                Assert.Equal(2, Bag().listData.Count(i => i.id2 == 1 && i.typeItemDetail == TypeItemDetail.Rare));
                Tap("Canvas/ResultGiftCode/btnClose");

                Tap(Map + "btnGiftCode");
                Type("Canvas/GiftCode/input", "HELLO");
                Tap("Canvas/GiftCode/btnConfirm");
                // A code already used is rejected with the same message as an unknown one, and the
                // wallet does not change.
                Assert.Equal("Invalid gift code!", Text("Canvas/GiftCodeNotice"));
                Assert.Equal((1100L, 50L), (Wallet().coin, Wallet().gem));
                Type("Canvas/GiftCode/input", "SMALL");
                Tap("Canvas/GiftCode/btnConfirm");
                Assert.Equal(1, Host.At("Canvas/ResultGiftCode/Row1").transform.childCount);
                Assert.Equal("+5", Text("Canvas/ResultGiftCode/Row1/ItemGiftCode(Clone)/txtValue"));
                NoErrors();
            }
            finally { Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null); }
        }

        [Fact]
        public void TheOfflineGiftCodePanelAnswersAsWritten()
        {
            OpenMap();
            Host.At("Canvas/GiftCodeOffline").SetActive(true); // nothing in the menu opens this older panel
            Run(0.1f);
            Type("Canvas/GiftCodeOffline/inputField", "HELLO");
            Tap("Canvas/GiftCodeOffline/btnOk");
            // While online the panel answers that the code is not available; with reachability set
            // to NotReachable the same tap reports no connection.
            Assert.Equal("Gift code not available", Text("Canvas/GiftCodeOffline/txtGift"));
            Application.internetReachability = NetworkReachability.NotReachable;
            try { Tap("Canvas/GiftCodeOffline/btnOk"); }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
            Assert.Equal("No Internet Connection", Text("Canvas/GiftCodeOffline/txtGift"));
            NoErrors();
        }

        [Fact]
        public void TheAddGemVideoPaysAndOpensTheRewardDialogOnlyWhenAVideoWasWatched()
        {
            Write("DataCoin.json", "{\"coin\":1000,\"gem\":0}");
            OpenMap();
            Tap("Canvas/TopBar/btnAddGem");
            Assert.True(On("Canvas/dialogVideo"));
            // The wallet starts with 0 gems, so after the video the top bar shows exactly
            // gemVideo.
            Assert.Equal(CanvasMenu.Ins.gemVideo.ToString(), Text("Canvas/TopBar/txtGem"));
            Tap("Canvas/dialogVideo/btnClose");
            Tap(Map + "btnShop");
            Tap("Canvas/Shop/TabCurrency");
            // The first coin tile costs a video, shown as "Free", and adds 500 coins: 1000 becomes
            // 1500.
            Assert.Equal("Free", Text("Canvas/Shop/Currency/Coin0/txtCost"));
            Tap("Canvas/Shop/Currency/Coin0/btnBuy");
            Assert.True(On("Canvas/dialogVideo"));
            Assert.Equal(1500, Wallet().coin);   // the tile's +500
            // Restarts on the same save directory; with Fill false no video is available, so the
            // gem button opens no dialog.
            Host.Boot(Dir);
            GoogleMobileAds.Api.MobileAds.Fill = false; // no video to show
            Open();
            Tap("Canvas/TopBar/btnAddGem");
            Assert.False(On("Canvas/dialogVideo"));
            NoErrors();
        }

        [Fact]
        public void TheStarterPackAndGemTilesArePaidThroughTheStore()
        {
            OpenMap();
            Assert.True(On("Canvas/StarterPack"));
            Assert.True(On(Map + "btnStarterPack"));
            Tap("Canvas/StarterPack/content/Pack/btnBuy");
            // A store that does not pay logs the refusal and leaves the pack panel open with
            // nothing granted.
            Assert.Contains("Store: the purchase at Pack is refused: not paid", Log.ToString());
            Assert.True(On("Canvas/StarterPack"));
            Store.PurchaseButton.StorePays = true;   // a store that pays
            Tap("Canvas/StarterPack/content/Pack/btnBuy");
            Assert.False(On("Canvas/StarterPack"));
            Assert.True(On("Canvas/StarterPackResult"));
            Assert.False(On(Map + "btnStarterPack"));
            // From the 1000 coins and 0 gems a new save holds, the pack adds 5000 coins and 30
            // gems, three Rare items with id2 1, 1001 and 2001, and it also sets the
            // DATASTARTERPACK pref and removes ads.
            Assert.Equal((6000L, 30L), (Wallet().coin, Wallet().gem));
            Assert.Equal(new[] { 1, 1001, 2001 }, Bag().listData.Where(i => i.typeItemDetail == TypeItemDetail.Rare).Select(i => i.id2));
            Assert.Equal(1, PlayerPrefs.GetInt("DATASTARTERPACK"));
            Assert.True(API.IsRemoveAds);
            Tap(Map + "btnShop");
            Tap("Canvas/Shop/TabCurrency");
            Tap("Canvas/Shop/Currency/Gem0/btnBuy");
            // The first gem tile adds 60 gems through the paying store.
            Assert.Equal(30L + 60, Wallet().gem);   // the 0.99 USD tile's gems
            NoErrors();
        }

        [Fact]
        public void SettingsToggleSoundAndMusicWhichTheNextStartKeeps()
        {
            OpenMap();
            Tap(Map + "btnSetting");
            var music = SoundManager.Ins.music;
            Assert.True(music.isPlaying && !music.mute);
            Tap("Canvas/Setting/btnMusic");
            // Music mutes; the fx source still plays the tap's click because sound is still on.
            Assert.True(music.mute);
            Assert.True(SoundManager.Ins.fx.isPlaying);   // the tap's click
            Tap("Canvas/Setting/btnSound");
            Tap("Canvas/Setting/btnMusic");
            Assert.False(music.mute);
            Tap("Canvas/Setting/btnClose");
            Assert.False(On("Canvas/Setting"));
            // The restart reads the saved settings: sound stays off and music back on.
            Host.Boot(Dir);
            OpenMap();
            Tap(Map + "btnSetting");
            Assert.False(SoundManager.Ins.fx.isPlaying);   // sound muted: no tap played its click
            var setting = CanvasMenu.Ins.settingUI.GetComponent<SettingUI>();
            // The sound button shows iconSound[1] because sound is off, and the music button
            // iconSound[0] because music is on.
            Assert.Same(setting.iconSound[1], setting.btnSound.GetComponent<Image>().sprite);
            Assert.Same(setting.iconSound[0], setting.btnMusic.GetComponent<Image>().sprite);
            NoErrors();
        }

        [Fact]
        public void ClaimingAnAchievementPaysItsTierAndMovesToTheNext()
        {
            DataAchievement quests = null;
            Utils.LoadGameData("DataQuest.json", ref quests);
            // The fifth achievement has progress 2 and is claimable; with the pref noti30 at 30
            // the map shows the achievement badge.
            quests.listAchievement[4].current = 2;
            quests.listAchievement[4].isReward = true;
            Utils.SaveData("DataQuest.json", quests);
            PlayerPrefs.SetInt("noti30", 30);
            OpenMap();
            Assert.True(On(Map + "notiAchie"));
            Tap(Map + "btnAchievment");
            const string fifth = "Canvas/Quest/content/QuestInfo(Clone)#5/";
            // "2/1" is progress 2 against the first tier's target of 1.
            Assert.Equal("2/1", Text(fifth + "txtRatio"));
            Tap(fifth + "btnClame");
            // The claim pays 200 coins, 1000 to 1200, and moves to the next tier with a target of
            // 3, which 2 does not meet, so the button is disabled.
            Assert.Equal(1200, Wallet().coin);
            Assert.Equal("2/3", Text(fifth + "txtRatio"));
            Assert.False(Enabled(fifth + "btnClame"));
            Assert.False(On(Map + "notiAchie"));   // nothing is left to claim
            Utils.LoadGameData("DataQuest.json", ref quests);
            // curIndexMax records the tier reached, 1 after one claim.
            Assert.Equal(1, quests.listAchievement[4].curIndexMax);
            NoErrors();
        }

        [Fact]
        public void ANewGiftDayRaisesTheGiftBadgeWhichTheClaimClearsAndARestartRestores()
        {
            // A last-gift time 25 hours ago, written with the date pattern the game stores, makes
            // a new gift day due; with DataDayGiftClame0 at 2 the marker moves to day 2.
            PlayerPrefs.SetString("DataDateTimeGift", DateTime.Now.AddHours(-25).ToString("yyyy'##'MM'##'dd' 'HH'*'mm'*'ss"));
            PlayerPrefs.SetInt("DataDayGiftClameall", 0);
            PlayerPrefs.SetInt("DataDayGiftClame0", 2);
            PlayerPrefs.SetInt("noti10", 10);
            OpenMap();
            Assert.True(On(Map + "notiEquip"));
            // The gift badge is still off on the first opening of the map and comes on once the
            // gift panel has been opened.
            Assert.False(On(Map + "notiGift"));
            Tap(Map + "btnGift");
            Assert.True(On(Map + "notiGift"));
            Assert.True(On("Canvas/Gift/Day2/currentPath"));
            // After a restart on the same save the badge is raised at once; claiming clears it and
            // moves noti20 to 21.
            Host.Boot(Dir);
            OpenMap();
            Assert.True(On(Map + "notiGift"));
            Tap(Map + "btnGift");
            Tap("Canvas/Gift/btnClame");
            Assert.False(On(Map + "notiGift"));
            Assert.Equal(21, PlayerPrefs.GetInt("noti20"));
            NoErrors();
        }

        [Fact]
        public void RateAndMoreOpenTheStorePages()
        {
            Open();
            // The extra 0.6 s leaves time for the home buttons before the taps.
            Run(0.6f);
            Tap(Home + "btnRate");
            // The log records the store page opened for this app's identifier.
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + Application.identifier, Log.ToString());
            Tap(Home + "btnMore");
            Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=DEVELOPER_ID", Log.ToString());
            NoErrors();
        }

        [Fact]
        public void TheTestPanelCallsTheAdsAndSaysWhatItDid()
        {
            Open();
            Tap("Canvas/TestAPI/ShowReward");
            // Each test button writes what it did to TxtStatus; the go-to-store button also opens
            // the developer page.
            Assert.Equal("Show reward finish & closed!", Text("Canvas/TestAPI/TxtStatus"));
            Tap("Canvas/TestAPI/ShowFull");
            Assert.Equal("Show full closed!", Text("Canvas/TestAPI/TxtStatus"));
            Tap("Canvas/TestAPI/GotoStore");
            Assert.Equal("Call go to store!", Text("Canvas/TestAPI/TxtStatus"));
            Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=DEVELOPER_ID", Log.ToString());
            NoErrors();
        }

        [Fact]
        public void WithFewFreeBagSlotsPlayAsksFirstAndNoStartsTheLevel()
        {
            // These slot prefs leave few free bag slots, which makes Play ask before starting.
            PlayerPrefs.SetInt("DataSlot0", 2);
            PlayerPrefs.SetInt("DataSlot1", 1);
            PlayerPrefs.SetInt("DataSlot2", 0);
            OpenMap();
            Tap(Level1);
            Tap(Briefing + "btnPlay");
            Assert.True(On("Canvas/DialogSlot"));
            // Yes goes to the equipment instead of starting the level.
            Tap("Canvas/DialogSlot/btnYes");   // to the equipment; then the warning a gift code shows starts nothing
            Assert.True(On("Canvas/Equip"));
            Tap("Canvas/Equip/btnBack");
            Tap(Map + "btnGiftCode");
            // No on the dialog the gift-code button raised leaves scene 0, as the check after half
            // a second shows.
            Tap("Canvas/DialogSlot/btnNo");
            Run(0.5f);
            Assert.Equal(0, Engine.ActiveScene);
            Tap(Briefing + "btnPlay");
            Assert.True(On("Canvas/DialogSlot"));
            Assert.Equal(0, Engine.ActiveScene);
            Tap("Canvas/DialogSlot/btnNo");
            // No on the dialog raised by Play starts the level.
            Assert.Equal(1, Engine.ActiveScene);
            NoErrors();
        }

        [Fact]
        public void GemsBuyCoinsInTheShop()
        {
            Write("DataCoin.json", "{\"coin\":1000,\"gem\":15}");
            OpenMap();
            Tap(Map + "btnShop");
            Tap("Canvas/Shop/TabCurrency");
            // The second coin tile trades gems for 1000 coins.
            Assert.Equal("+1000", Text("Canvas/Shop/Currency/Coin1/txtDes"));
            Tap("Canvas/Shop/Currency/Coin1/btnBuy");
            Tap("Canvas/Shop/DialogBuy/Yes");
            // One purchase costs 10 gems, 15 to 5, and adds 1000 coins.
            Assert.Equal((2000L, 5L), (Wallet().coin, Wallet().gem));
            Assert.Equal(N(2000), Text("Canvas/TopBar/txtCoin"));
            Tap("Canvas/Shop/Currency/Coin1/btnBuy");
            Tap("Canvas/Shop/DialogBuy/Yes");
            // With 5 gems the same purchase fails before anything is saved, and the wallet keeps
            // 2000 and 5.
            Assert.Equal("Do you want to buy more gem?", Text("Canvas/DialogBuyCoin/txtContent"));   // the gems fell short
            Assert.Equal((2000L, 5L), (Wallet().coin, Wallet().gem));
            NoErrors();
        }

        [Fact]
        public void AHeroBoughtWhenTheMapAllowsIsEquippedAndPlaysTheNextLevel()
        {
            Write("DataCoin.json", "{\"coin\":3500,\"gem\":0}");
            OpenMap();
            Tap(Map + "btnShop");
            Tap("Canvas/Shop/Heroes/Hero2");
            // Without enough map progress the hero's coin buy is disabled.
            Assert.False(Enabled("Canvas/Shop/Heroes/btnBuy"));
            Assert.False(On("Canvas/Shop/Heroes/btnBuyGem"));   // Titan has no gem price
            WriteMap(open: 3);
            // The map progress was rewritten while the shop was open; re-selecting the hero reads
            // it again, enabling the buy.
            Tap("Canvas/Shop/Heroes/Hero2");
            Tap("Canvas/Shop/Heroes/btnBuy");
            // The hero costs 3000 coins, 3500 to 500, and its save records it as unlocked.
            Assert.Equal(500, Wallet().coin);
            Assert.Contains("\"isUnlock\":true", Save("DataHero2.json"));
            Assert.DoesNotContain("to unlock", Host.Show());   // an owned hero shows no lock text
            Tap("Canvas/Shop/Heroes/btnEquip");
            // Equipping saves hero index 2 and renames the map's hero label.
            Assert.Equal(2, PlayerPrefs.GetInt("DataHeroEquip"));
            Assert.Equal("Titan", Text(Map + "txtNameHero"));
            Tap("Canvas/Shop/btnClose");
            Tap(Level1);
            Assert.Equal("Titan", Text(Briefing + "txtNameHero"));
            Tap(Briefing + "btnPlay");
            // The level starts with HeroType.Player2, the type matching the equipped hero index 2.
            Assert.Equal((1, HeroType.Player2), (Engine.ActiveScene, MapControl.Ins.heroType));
            NoErrors();
        }

        [Fact]
        public void TheOlderHeroPickerStartsTheLevelWithTheChosenHero()
        {
            OpenMap();
            Host.At("Canvas/SelectHero").SetActive(true); // nothing in the menu opens this older panel
            Run(0.1f);
            Tap("Canvas/SelectHero/player2");
            // The player2 button loads the level directly with HeroType.Player2, without a
            // briefing.
            Assert.Equal((1, HeroType.Player2), (Engine.ActiveScene, MapControl.Ins.heroType));
            NoErrors();
        }

        // ------------------------------------------------------------------ rules

        [Fact]
        public void ASpendLargerThanTheBalanceFailsAndSavesNothing()
        {
            OpenMap();
            Tap(Map + "btnShop");
            Tap("Canvas/Shop/Heroes/Hero5");
            // A new save's 0 gems cannot pay the gem price, so the buy-more dialog opens instead.
            Tap("Canvas/Shop/Heroes/btnBuyGem");
            Assert.Equal("Do you want to buy more gem?", Text("Canvas/DialogBuyCoin/txtContent"));
            // A new save has neither file, so their absence proves the failed spend wrote nothing;
            // Save would throw here.
            Assert.False(File.Exists(Path.Combine(Dir, "DataCoin.json")));
            Assert.False(File.Exists(Path.Combine(Dir, "DataHero5.json")));
            NoErrors();
        }

        [Fact]
        public void WinningTheLastLevelOfAStageMarksItDoneAndRewardedAndOpensTheNextStage()
        {
            // Levels 1 to 9 of stage 1 done and level 10 open.
            WriteMap(open: 10);
            OpenMap();
            Tap(Map + "listStage/Stage1/10");
            // Stage 1's tenth level pays 550 coins.
            Assert.Equal("550", Text(Briefing + "Reward/txtRewardCoin"));
            WinAndNext();
            var map = MapSave();
            // Index 9 is level 10: done and marked rewarded.
            Assert.Equal((2, true), (map.listStage[0].listLevel[9].status, map.listStage[0].listLevel[9].isReward));
            // Stage 1 becomes done, stage 2 opens, and its first level opens, so the briefing
            // moves on to Level 1 - Stage 2.
            Assert.Equal((2, 1, 1), (map.listStage[0].status, map.listStage[1].status, map.listStage[1].listLevel[0].status));
            Assert.Equal("Level 1 - Stage 2", Text(Briefing + "txtLevel"));
            Tap(Briefing + "btnCancel");
            Tap(Map + "listStage/Stage1/10");
            // Level 10 was already rewarded, so its briefing now shows a reward of 0.
            Assert.Equal("0", Text(Briefing + "Reward/txtRewardCoin"));
            NoErrors();
        }

        [Fact]
        public void WinningTheLastLevelOfTheFinalStageMarksItAndTheStageDoneSoItPaysOnce()
        {
            // Opens stage 2's tenth level, with its first nine done.
            WriteMap(open: 10, stage: 1);
            OpenMap();
            Tap(Map + "btnNext");
            Tap(Map + "listStage/Stage2/10");
            // The final stage's tenth level pays 1050 coins.
            Assert.Equal("1050", Text(Briefing + "Reward/txtRewardCoin"));
            WinAndNext();
            var map = MapSave();
            // Winning marks the stage and its last level done and the level rewarded.
            Assert.Equal((2, 2, true), (map.listStage[1].status, map.listStage[1].listLevel[9].status, map.listStage[1].listLevel[9].isReward));
            // No further stage exists, so the briefing stays on the same level, now with a reward
            // of 0.
            Assert.Equal("Level 10 - Stage 2", Text(Briefing + "txtLevel"));
            Assert.Equal("0", Text(Briefing + "Reward/txtRewardCoin"));
            NoErrors();
        }
    }
}
