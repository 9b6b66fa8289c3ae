/*
 * LevelTest puts a test into scene 1 the way the menu does: it writes the intro pref and the map's
 * choices while scene 0 is loaded, then loads scene 1 and lets it run. It also gives helpers that
 * drive the hero through Host input, find living enemies, fake an enemy's hit, and wait on a
 * condition with a time cap. Each LevelTests test calls Play, one after first rewriting the map
 * data. The tests then fight or die, tap popup buttons by their hierarchy path, and check game
 * state, time scale, UI text and the JSON saves read back from disk. Every test ends by asserting
 * that Engine.Errors is empty.
 */
using System;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene 1 reached as the menu reaches it, and the player's hands on its controls.</summary>
    public abstract class LevelTest : GameTest
    {
        /// <summary>
        /// Both properties are re-read on each access, so after a replay or restart they return
        /// whatever instances the game holds then, unlike a hero captured earlier.
        /// </summary>
        protected SpawnManager Spawn => GameManager.Ins.spawnManager;
        protected PlayerControl Hero => Spawn.playerControl;

        /// <summary>Scene 0 built, the map's choice made as the menu makes it, scene 1 loaded, the hero's entry played.</summary>
        protected PlayerControl Play(HeroType hero = HeroType.Player1, int stage = 0, int level = 0, int intro = 3, ModeGame mode = ModeGame.Campaign)
        {
            // Written before scene 0 loads, so that load already sees it; the tutorial test passes
            // 0 to have the tutorial run.
            PlayerPrefs.SetInt("IntroStart", intro);
            Engine.LoadScene(0);
            var map = MapControl.Ins;
            map.heroType = hero;
            map.stage = stage;
            map.level = level;
            map.modeGame = mode;
            map.LoadDataMap();
            // Set after LoadDataMap, so whatever the load puts in countSlot, scene 1 starts with
            // 5.
            map.countSlot = 5;
            Engine.LoadScene(1);
            // The same 3.1 seconds is waited after a replay or restart further down, so the hero
            // is back in control before a test goes on.
            Run(3.1f);
            return Hero;
        }

        /// <summary>Walks right into the arena; the first wave's banner shows and its enemies come.</summary>
        protected static void EnterArena()
        {
            // Half a second of MoveRight carries the hero past the arena's edge, and the extra 1.5
            // seconds give the wave time to appear.
            Host.Hold("MoveRight", 0.5f);
            Run(1.5f);
        }

        /// <summary>
        /// GetComponent gives null for objects that are not enemies. Inactive objects and enemies
        /// already flagged dead are dropped as well, so the array holds only targets that can still
        /// be hit.
        /// </summary>
        protected static EnemyControl[] Enemies() =>
            Engine.AllLive().Select(g => g.GetComponent<EnemyControl>()).Where(e => e != null && e.gameObject.activeInHierarchy && !e.isDead).ToArray();

        /// <summary>Turns to the nearest enemy and holds Attack, half a second at a time (casting the first skill at one out of reach), until done (at most the given seconds).</summary>
        protected void AttackUntil(Func<bool> done, float seconds = 20)
        {
            // The budget counts only the half second of Attack per round and leaves out the
            // turning and skill holds, so the real game time runs a little longer. The default 20
            // seconds allows at most 40 rounds.
            for (float t = 0; t < seconds && !done(); t += 0.5f)
            {
                // Distance is measured on x alone. With no living enemy, FirstOrDefault gives
                // null, and the round then only holds Attack.
                var near = Enemies().OrderBy(e => Mathf.Abs(e.transform.position.x - Hero.transform.position.x)).FirstOrDefault();
                // A 0.02 second tap is just long enough to turn the hero toward the target without
                // walking him far.
                if (near != null) Host.Hold(near.transform.position.x < Hero.transform.position.x ? "MoveLeft" : "MoveRight", 0.02f);
                if (near != null && Mathf.Abs(near.transform.position.x - Hero.transform.position.x) > 2.5f) Host.Hold("Skill1", 0.1f);   // out of reach (beyond a wall)
                Host.Hold("Attack", 0.5f);
            }
            // If the budget runs out before done holds, this assertion fails the calling test.
            Assert.True(done());
        }

        /// <summary>The hero's saved progress.</summary>
        protected HeroInfo2 Saved(HeroType hero = HeroType.Player1) =>
            JsonUtility.FromJson<HeroInfo2>(File.ReadAllText(Path.Combine(Dir, "DataHero" + (int)hero + ".json")));

        /// <summary>
        /// Throws if the object has no Text component, because GetComponent then returns null.
        /// </summary>
        protected static string TextAt(string path) => Host.At(path).GetComponent<Text>().text;

        /// <summary>
        /// activeInHierarchy is false when any parent is inactive, so a child of a closed popup
        /// counts as hidden.
        /// </summary>
        protected static bool Shown(string path) => Host.At(path).activeInHierarchy;

        /// <summary>Lets the game run until done (at most the given seconds).</summary>
        protected static void WaitUntil(Func<bool> done, float seconds = 10)
        {
            // The game advances one frame at a time, and done is checked before every step. A
            // condition already true costs no frames.
            for (float t = 0; t < seconds && !done(); t += Engine.FrameStep) Engine.Step();
            Assert.True(done());
        }

        /// <summary>Every wave of the level beaten, from outside the arena: the game state is win.</summary>
        protected void ClearLevel() => AttackUntil(() => GameManager.Ins.gameState == GameState.win || Engine.ActiveScene == 0, 90);

        /// <summary>One strike of the enemy (a hitbox of his) lands on the hero.</summary>
        protected void Strike(EnemyControl by, bool shock = false)
        {
            // The tag and layer are what make this bare object count as an enemy's attack hitbox.
            var g = new GameObject("Strike") { tag = "AttackEnemy", layer = Level.AttackEnemyLayer };
            g.transform.position = Hero.transform.position + new Vector3(0, 1, 0);
            // A trigger collider on a kinematic body reports the overlap with the hero without
            // pushing either object.
            g.AddComponent<BoxCollider2D>().isTrigger = true;
            g.AddComponent<Rigidbody2D>().isKinematic = true;
            var damage = g.AddComponent<DamageController>();
            damage.typeChar = TypeCharacter.Enemy;
            // The strike is credited to the given enemy, which is why the game-over popup can show
            // that enemy's name.
            damage.characterController = by;
            damage.isAutoShock = shock;
            // A few frames let physics register the overlap. Unity runs Destroy at the end of the
            // frame, so the short run afterwards removes the hitbox before the next Strike makes a
            // fresh one.
            Run(0.04f);
            UnityEngine.Object.Destroy(g);
            Run(0.02f);
        }

        /// <summary>The hero at one HP takes an enemy's strike.</summary>
        protected EnemyControl Kill()
        {
            // Enemies exist only once the hero is in the arena, so it is entered when none are
            // alive.
            if (Enemies().Length == 0) EnterArena();
            var killer = Enemies().First();
            // With one HP left, any damage the strike deals is fatal, whatever the enemy's power.
            Hero.currentHP = 1;
            Strike(killer);
            Assert.True(Hero.isDead);
            return killer;
        }
    }

    /// <summary>The level's jobs: experience, death and revival, pause, the win, the tutorial run, quests.</summary>
    public class LevelTests : LevelTest
    {
        /// <summary>
        /// After the win the test waits 5.5 seconds, then checks that the saved file matches the
        /// hero in memory. Either a higher level or some experience proves that kills gave
        /// experience at all.
        /// </summary>
        [Fact]
        public void KillsGiveExperienceSavedWithTheLevelOnAWin()
        {
            var hero = Play();
            EnterArena();
            ClearLevel();
            Run(5.5f);
            var saved = Saved();
            Assert.True(saved.currentLevel > 1 || saved.exp > 0);
            Assert.Equal(hero.level, saved.currentLevel);
            Assert.Equal(hero.exp, saved.exp, 2);
            Assert.Equal("Level " + hero.level, TextAt("Canvas/Popups/Win/Panel/txtExp"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ExperienceFillsLevelsInTurnAndCarriesTheRest()
        {
            var hero = Play();
            // 250 at stage 1 with no combo: 250 + 10% = 275; 100 for level 2, 114 for level 3, 61 left.
            dorteDex.EventDispatcher.Instance.PostEvent(EventID.LevelUp, 250f);
            // SaveExp writes the file that Saved reads back.
            hero.SaveExp();
            Assert.Equal(3, Saved().currentLevel);
            Assert.Equal(61, Saved().exp, 2);
            // Max HP is recomputed for the new level 3.
            Assert.Equal(GameManager.GetHp(3, 500), hero.hp, 2);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// The first death slows time and then offers a revival. Saying yes restores a tenth of max
        /// HP, truncated: 1234 HP gives 123.
        /// </summary>
        [Fact]
        public void DeathOffersOneRevivalThenGameOverWithItsGold()
        {
            var hero = Play();
            var killer = Kill();
            Assert.Equal(GameState.gameover, GameManager.Ins.gameState);
            Assert.True(Time.timeScale < 1);
            Run(5);
            Assert.True(Shown("Canvas/Popups/MoreLive"));
            Host.Tap("Canvas/Popups/MoreLive/btnYes");
            Assert.False(Shown("Canvas/Popups/MoreLive"));
            Assert.Equal(GameState.playing, GameManager.Ins.gameState);
            Assert.Equal((int)(hero.hp * 0.1f), hero.currentHP);
            // A strike right after the revival leaves HP unchanged.
            Strike(killer);
            Assert.Equal((int)(hero.hp * 0.1f), hero.currentHP);
            Run(3.1f);
            hero.coinCollect = 7;
            // The second death skips the offer and goes straight to game over. The 7 coins set
            // here appear on the popup and are added to the saved total.
            Kill();
            Run(5);
            Assert.False(Shown("Canvas/Popups/MoreLive"));
            Assert.True(Shown("Canvas/Popups/Gameover"));
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("7", TextAt("Canvas/Popups/Gameover/Panel/txtGold"));
            Assert.Equal(killer.nameEnemy, TextAt("Canvas/Popups/Gameover/Panel/txtNameEnemy"));
            Assert.Equal(DataCoinDefault() + 7, DataControl.Ins.GetDataCoin(true));
            // Replay: the level again, in place.
            Host.Tap("Canvas/Popups/Gameover/Panel/btnReplay");
            Run(0.2f);
            Assert.False(Shown("Canvas/Popups/Gameover"));
            Assert.Equal(1, Time.timeScale);
            Run(3.1f);
            Assert.Equal(GameState.playing, GameManager.Ins.gameState);
            Assert.Equal(Hero.hp, Hero.currentHP);
            Assert.Equal(1, Engine.ActiveScene);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// The starting coins shipped as a resource, the baseline every coin assertion adds to.
        /// </summary>
        long DataCoinDefault()
        {
            DataCoin coin = null;
            extension.Utils.LoadGameDataResource("DataCoin.json", ref coin);
            return coin.coin;
        }

        [Fact]
        public void WithoutAVideoOrWhenDeclinedDeathGoesToGameOverAndQuitLeaves()
        {
            Play();
            // No ad fills, so no rewarded video is ready and the first death shows game over
            // without the revival offer.
            GoogleMobileAds.Api.MobileAds.Fill = false;
            API.Instance.ShowReward(null);
            Kill();
            Run(5);
            Assert.False(Shown("Canvas/Popups/MoreLive"));
            Assert.True(Shown("Canvas/Popups/Gameover"));
            // A fresh boot on the same save directory. After it, the second death shows the offer,
            // which is then declined.
            Host.Boot(Dir);
            Play();
            Kill();
            Run(5);
            Host.Tap("Canvas/Popups/MoreLive/btnNo");
            Run(0.1f);
            Assert.True(Shown("Canvas/Popups/Gameover"));
            Host.Tap("Canvas/Popups/Gameover/Panel/btnQuit");
            Run(0.2f);
            Assert.Equal(0, Engine.ActiveScene);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PauseStopsTimeAndResumesRestartsQuitsAndTogglesSound()
        {
            Play();
            Host.Tap("Canvas/Popups/btnPause");
            Assert.True(Shown("Canvas/Popups/Pause"));
            // Opening the pause popup shows an interstitial ad first, and the log records it.
            Assert.Contains("Ad: interstitial shown and closed", Log.ToString());
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("Level 1 - Stage 1", TextAt("Canvas/Popups/Pause/Panel/txtLevel"));
            var pause = CanvasGamePlay.Ins.popupControl.pause;
            Host.Tap("Canvas/Popups/Pause/Panel/btnSound");
            Assert.True(SoundManager.isMuteSound);
            // The second icon is the muted sprite, used for both buttons.
            Assert.Same(pause.iconSound[1], pause.btnSound.GetComponent<Image>().sprite);
            Host.Tap("Canvas/Popups/Pause/Panel/btnMusic");
            Assert.Same(pause.iconSound[1], pause.btnMusic.GetComponent<Image>().sprite);
            Assert.True(SoundManager.Ins.music.mute);
            Host.Tap("Canvas/Popups/Pause/Panel/btnResume");
            Run(0.2f);
            Assert.False(Shown("Canvas/Popups/Pause"));
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(GameState.playing, GameManager.Ins.gameState);
            // The back key opens and closes it too; restart puts the hero back at the start.
            Host.Hold("MoveRight", 0.5f);
            Host.Hold("Escape", 0.02f);
            Assert.True(Shown("Canvas/Popups/Pause"));
            Host.Tap("Canvas/Popups/Pause/Panel/btnRestart");
            Run(0.2f);
            Assert.False(Shown("Canvas/Popups/Pause"));
            Assert.Equal(-2.81f, Hero.transform.position.x, 2);
            Run(3.1f);
            Host.Hold("Escape", 0.02f);
            Host.Tap("Canvas/Popups/Pause/Panel/btnQuit");
            Run(0.2f);
            Assert.Equal(0, Engine.ActiveScene);
            // The volume is checked only 0.2 seconds after quitting, while the fade is still under
            // way.
            Assert.True(SoundManager.Ins.music.volume < 0.6f);   // the level's music fades out
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WinningPaysUnlocksTheNextLevelAndDoublesTheRewardForAVideo()
        {
            var hero = Play();
            EnterArena();
            ClearLevel();
            // Winning slows time, and the Win popup is up after 3.5 seconds.
            Assert.True(Time.timeScale < 1);
            Run(3.5f);
            Assert.True(Shown("Canvas/Popups/Win"));
            Assert.Equal("Level 1 - Stage 1", TextAt("Canvas/Popups/Win/Panel/txtLevel"));
            Assert.Contains("FirebaseAnalytics.LogEvent Pass Level=1_1", Log.ToString());
            DataListMap map = null;
            extension.Utils.LoadGameData("DataMap.json", ref map);
            // In the saved map the beaten level's status becomes 2 and the next level's becomes 1.
            Assert.Equal(2, map.listStage[0].listLevel[0].status);
            Assert.Equal(1, map.listStage[0].listLevel[1].status);
            // The coins the enemies dropped where he fought fell to his feet and were picked up.
            Assert.True(hero.coinCollect > 0);
            // The first clear pays the picked-up coins plus 100. With 40 picked up, the text reads
            // " 140" (leading space), and after the video it reads "280".
            int coins = hero.coinCollect + 100;
            WaitUntil(() => Shown("Canvas/Popups/Win/Panel/btnReward"));
            Assert.Equal(" " + coins, TextAt("Canvas/Popups/Win/Panel/txtCoin"));
            Host.Tap("Canvas/Popups/Win/Panel/btnReward");
            Run(1);
            Assert.Equal((coins * 2).ToString(), TextAt("Canvas/Popups/Win/Panel/txtCoin"));
            WaitUntil(() => Shown("Canvas/Popups/Win/Panel/btnNext"));
            Host.Tap("Canvas/Popups/Win/Panel/btnNext");
            Run(0.2f);
            Assert.Equal(0, Engine.ActiveScene);
            Assert.True(MapControl.Ins.isNextMap);
            // The doubled amount is what gets saved.
            Assert.Equal(DataCoinDefault() + coins * 2, DataControl.Ins.GetDataCoin(true));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheTutorialRunsLevel999AtLevel39AndRecordsItsEnd()
        {
            // The tutorial raises the hero to level 39 with legendary gear and Skill5 unlocked.
            // Five taps go through its intro.
            var hero = Play(intro: 0);
            Assert.Equal(39, hero.level);
            Assert.Equal(TypeItemDetail.Legendary, hero.typeItemDetail);
            Assert.NotSame(GameManager.Ins.inputControl.iconLockSkill, Host.At("Canvas/Controls/Skill5").GetComponent<Image>().sprite);
            Assert.True(Shown("Canvas/Intro"));
            Run(2);
            Assert.True(Shown("Canvas/Intro/introMove1"));
            for (int i = 0; i < 5; i++) { Host.Tap("Canvas/Intro/fill/btnClick"); Run(1); }
            Run(3);
            Assert.False(Shown("Canvas/Intro"));
            EnterArena();
            ClearLevel();
            // Clearing the tutorial's level returns to the menu scene, not to a Win popup, and
            // IntroStart becomes 1.
            Assert.Equal(0, Engine.ActiveScene);
            Run(1);
            Assert.DoesNotContain("DOTween", Log.ToString());   // no fade of a damage number the load destroyed
            Assert.Equal(1, PlayerPrefs.GetInt("IntroStart"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EnemyKillsCountForTheBreakerQuest()
        {
            Play();
            EnterArena();
            int wave = Spawn.countEnemy;
            // The first kill counts once toward breaker1 and sets noti30 to 30.
            AttackUntil(() => Spawn.countEnemy < wave);
            Run(1);
            DataAchievement quests = null;
            extension.Utils.LoadGameData("DataQuest.json", ref quests);
            Assert.Equal(1, quests.GetAchievement(TypeQuest.breaker1).current);
            Assert.Equal(30, PlayerPrefs.GetInt("noti30"));   // its first tier is ready: the menu's badge
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheRewardDoublesOnlyForAWatchedVideoAndLevelCoinsComeOnlyOnce()
        {
            var hero = Play();
            // With no fill, tapping reward leaves the coin text as it was and the button stays
            // interactable.
            GoogleMobileAds.Api.MobileAds.Fill = false;
            API.Instance.ShowReward(null);
            EnterArena();
            ClearLevel();
            WaitUntil(() => Shown("Canvas/Popups/Win/Panel/btnReward"), 8);
            int coins = hero.coinCollect + 100;
            Host.Tap("Canvas/Popups/Win/Panel/btnReward");
            Run(1);
            Assert.Equal(" " + coins, TextAt("Canvas/Popups/Win/Panel/txtCoin"));
            Assert.True(CanvasGamePlay.Ins.popupControl.win.btnReward.interactable);
            // Replayed, the level pays only the coins picked up, with no offer.
            WaitUntil(() => Shown("Canvas/Popups/Win/Panel/btnReplay"), 8);
            Host.Tap("Canvas/Popups/Win/Panel/btnReplay");
            Run(3.2f);
            EnterArena();
            ClearLevel();
            WaitUntil(() => Shown("Canvas/Popups/Win/Panel/btnHome"), 12);
            Assert.False(Shown("Canvas/Popups/Win/Panel/btnReward"));
            Assert.Equal(" " + Hero.coinCollect, TextAt("Canvas/Popups/Win/Panel/txtCoin"));
            Host.Tap("Canvas/Popups/Win/Panel/btnHome");
            Run(0.2f);
            Assert.Equal(DataCoinDefault() + coins + Hero.coinCollect, DataControl.Ins.GetDataCoin(true));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WinDropsComeFromTheLevelBeatenAndAreAllKept()
        {
            DataListMap map = null;
            extension.Utils.LoadGameData("DataMap.json", ref map);
            // The beaten level's drop values are overwritten and the next level's typeItem list is
            // emptied, both before Play loads the map.
            map.listStage[0].listLevel[0].drop = new[] { -1, 100, 100 };
            map.listStage[0].listLevel[1].typeItem.Clear();
            extension.Utils.SaveData("DataMap.json", map);
            Play();
            EnterArena();
            ClearLevel();
            WaitUntil(() => Shown("Canvas/Popups/Win/Panel/btnHome"), 12);
            // Slot 0 shows no item, while slots 1 and 2 do.
            Assert.False(Shown("Canvas/Popups/Win/Panel/Slot0/Item"));
            Assert.True(Shown("Canvas/Popups/Win/Panel/Slot1/Item") && Shown("Canvas/Popups/Win/Panel/Slot2/Item"));
            var slots = CanvasGamePlay.Ins.popupControl.win.listItemCollect;
            var dropped = new[] { slots[1].itemInfo, slots[2].itemInfo };
            Host.Tap("Canvas/Popups/Win/Panel/btnHome");
            Run(0.2f);
            DataItem2 bag = null;
            extension.Utils.LoadGameData("DataItem.json", ref bag);
            // The bag, past its first entry, must hold exactly the two dropped items, in the same
            // order and with the same id, type and detail.
            Assert.Equal(dropped.Select(i => (i.id, i.typeItem, i.typeItemDetail)), bag.listData.Skip(1).Select(i => (i.id2, i.typeItem, i.typeItemDetail)));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheFinalWaveBannerFadesOut()
        {
            Play();
            var ui = GameManager.Ins.uiGamePlay;
            // One second after being shown, the banner is hidden at zero alpha and imgClear stands
            // at full alpha.
            ui.FinalWave();
            Assert.True(Shown("Canvas/HUD/finalWave"));
            Run(1);
            Assert.False(Shown("Canvas/HUD/finalWave"));
            Assert.Equal(0, ui.finalWave.color.a, 2);
            Assert.Equal(1, ui.imgClear.color.a, 2);
            Assert.Empty(Engine.Errors);
        }
    }
}
