/*
 * Drives scene 1 through its levels and checks how waves, enemies, bosses and their shots behave,
 * using the on-screen controls and the game's own objects. Play is the entry point for almost
 * every test: it loads scene 0 to set the map's stage, level and mode, then loads scene 1 and
 * waits for play to begin. The static helpers read enemy state from the scene each time they are
 * called: Live and Shots scan the active objects, and Pose reads a private animation field, so
 * their results follow the scene frame by frame. Strike, ClearArena and Fell act on enemies found
 * this way. The tests that build their own shots or effects with Made or Hitbox still call Play
 * first, so that a running scene is there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using extension;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene 1's waves, enemies, bosses and their shots, played through the level files as the map
    /// starts them (level1NN.json: one enemy of type NN), the hero driven by the on-screen controls.</summary>
    public class EnemyTests : LevelTest
    {
        /// <summary>Scene 1 for level&lt;n&gt;.json, started as the map starts a level; the hero walks into the arena.</summary>
        void Play(int n, bool walkIn = true, ModeGame mode = ModeGame.Campaign)
        {
            // Stored before any scene is loaded, so the value is already set when scene 0 starts.
            PlayerPrefs.SetInt("IntroStart", 1);
            // Scene 0 comes first so that MapControl.Ins exists and has its map data loaded before
            // the stage, level and mode are written below.
            Engine.LoadScene(0);
            MapControl.Ins.LoadDataMap();
            // The level number is 1-based and is split into tens: n = 101 gives stage 100 / 10 =
            // 10 and level 100 % 10 = 0, n = 99 gives stage 9 and level 8, and n = 1 gives stage 0
            // and level 0.
            MapControl.Ins.stage = (n - 1) / 10;
            MapControl.Ins.level = (n - 1) % 10;
            MapControl.Ins.modeGame = mode;
            Engine.LoadScene(1);
            // Scene 1 reads the values above while it loads; the wait ends once the game state is
            // playing, and the 6 bounds how long it waits.
            WaitUntil(() => GameManager.Ins.gameState == GameState.playing, 6);
            // The test levels lie past the map's stages: the win pays as the first level.
            MapControl.Ins.stage = MapControl.Ins.level = 0;
            // This short walk to the right is what locks the arena and calls the first wave (see
            // ArenaLocksWhenTheHeroWalksInAndTheFirstWaveComes); with walkIn false the level stays
            // empty until the test moves the hero.
            if (walkIn) Host.Hold("MoveRight", 0.3f);
        }

        /// <summary>The enemies on screen (alive or falling).</summary>
        static List<EnemyControl> Live() => Engine.AllLive()
            .Where(g => g.activeInHierarchy && g.transform.parent == null)
            .Select(g => g.GetComponent<EnemyControl>()).Where(e => e != null).ToList();

        /// <summary>
        /// First throws when no live enemy of type T is on screen, so a test fails at this point if
        /// the expected class never spawned.
        /// </summary>
        static T Enemy<T>() where T : EnemyControl => Live().OfType<T>().First();

        /// <summary>
        /// Reads the private currentAnimation field and casts it to string; the tests compare it
        /// with names such as "aniAtt" or "aniSkill1".
        /// </summary>
        static string Pose(EnemyControl e) => (string)Kit.Get(e, "currentAnimation");

        /// <summary>
        /// Only active objects count, and the match is on a name prefix, so Unity's "(Clone)"
        /// suffix on spawned copies still matches the plain name.
        /// </summary>
        static List<GameObject> Shots(string name) => Engine.AllLive().Where(g => g.activeInHierarchy && g.name.StartsWith(name)).ToList();

        /// <summary>The hero turns to the enemy and attacks for the seconds.</summary>
        void Strike(EnemyControl e, float seconds = 0.5f)
        {
            // Holding a direction for a single frame step turns the hero toward the enemy,
            // whichever side it is on, before Attack is held for the given seconds.
            Host.Hold(e.transform.position.x > Hero.transform.position.x ? "MoveRight" : "MoveLeft", Engine.FrameStep);
            Host.Hold("Attack", seconds);
        }

        /// <summary>The hero fights until the arena is clear (or the seconds pass).</summary>
        bool ClearArena(float seconds)
        {
            // The loop stops when Spawn.countEnemy reaches 0 or the time runs out, whichever comes
            // first.
            float end = Time.time + seconds;
            while (Spawn.countEnemy > 0 && Time.time < end)
            {
                // Enemies that are dying stay in Live until they leave, so only ones not yet dead
                // are attacked; when none is left, for example between waves, it waits 0.2 s for
                // the next one to appear.
                var e = Live().FirstOrDefault(x => !x.isDead);
                if (e == null) Run(0.2f); else Strike(e);
            }
            // A timeout returns false, so Assert.True(ClearArena(...)) fails when the arena is not
            // cleared in time.
            return Spawn.countEnemy == 0;
        }

        /// <summary>
        /// Engine.Errors must be empty, so every test also fails on any error reported while it
        /// ran.
        /// </summary>
        static void NoErrors() => Assert.Empty(Engine.Errors);

        /// <summary>A blow that fells the enemy, once its spawn grace is over (for the rules, not the fights).</summary>
        static void Fell(EnemyControl e)
        {
            // A blow landed before canStart turns true leaves currentHP unchanged (see
            // EnemiesScaleWithTheirLevelAndStartAfterAGrace), so the wait is needed for the 1e6
            // damage to count; the wait is bounded by 1.
            WaitUntil(() => (bool)Kit.Get(e, "canStart"), 1);
            e.TakeDamage(new DamageAttack { damage = 1e6f, canHurt = true });
            // One step lets the death take effect before the caller checks the counters.
            Engine.Step();
        }

        /// <summary>
        /// The win popup being active is used as the sign that the level was won.
        /// </summary>
        static bool Win => CanvasGamePlay.Ins.popupControl.win.gameObject.activeSelf;

        // ------------------------------------------------------------------ the level, its waves and its enemies

        [Fact]
        public void LevelFileWarmsThePoolAndPlacesTheHero()
        {
            // Without the walk-in no wave has started, yet inactive enemy1 and enemy2 copies
            // already exist, so the level file filled the pool while loading.
            Play(99, walkIn: false);
            Assert.Contains(Engine.AllLive(), g => g.name == "enemy1(Clone)" && !g.activeSelf);
            Assert.Contains(Engine.AllLive(), g => g.name == "enemy2(Clone)" && !g.activeSelf);
            Assert.Equal(new Vector3(-2.81f, -1.7f, 0), Hero.transform.position);
            Assert.Empty(Live());
            NoErrors();
        }

        [Fact]
        public void ArenaLocksWhenTheHeroWalksInAndTheFirstWaveComes()
        {
            Play(99, walkIn: false);
            // The first checkpoint holds the left, mid and right wall objects that the asserts
            // below switch on and off.
            var cp = Spawn.checkpoints[0];
            // Before the hero walks in, the direction arrow shows and the right wall is off; two
            // seconds of waiting bring no enemy, so the wave waits for him.
            Assert.True(CanvasGamePlay.Ins.imgDirection.activeSelf);
            Assert.False(cp.checkRight.activeSelf);
            Run(2);
            Assert.Empty(Live());
            Host.Hold("MoveRight", 0.3f);
            // After the walk both walls are up, the mid marker is off, the arrow is gone and the
            // wave counter reads "1".
            Assert.True(cp.checkLeft.activeSelf && cp.checkRight.activeSelf);
            Assert.False(cp.checkMid.activeSelf);
            Assert.False(CanvasGamePlay.Ins.imgDirection.activeSelf);
            Assert.Equal("1", GameManager.Ins.uiGamePlay.txtWave.text);
            WaitUntil(() => Live().Count == 2, 3);
            // The walls hold him in, walking or dashing.
            Host.Hold("MoveRight", 5);
            Host.Hold("Dash", 0.1f);
            // After five seconds of walking and a dash, the hero is still left of the right wall.
            Assert.True(Hero.transform.position.x < cp.checkRight.transform.position.x);
            NoErrors();
        }

        [Fact]
        public void FinalWaveBannerThenTheBossAfterAWarning()
        {
            // Level 100 has one enemy, then a final wave that is the boss.
            Play(100);
            WaitUntil(() => Live().Count == 1, 3);
            Assert.True(ClearArena(10));
            WaitUntil(() => GameManager.Ins.uiGamePlay.finalWave.gameObject.activeSelf, 2);
            // currentWave is 1 while the final-wave banner shows, after the first wave was
            // cleared.
            Assert.Equal(1, Spawn.currentWave);
            WaitUntil(() => CanvasGamePlay.Ins.warning.activeSelf, 3);
            // The warning runs for at least these 3.5 s with no enemy on screen; the boss appears
            // within the next second, as the warning closes.
            Run(3.5f);
            Assert.Empty(Live());
            WaitUntil(() => Live().Count == 1, 1);
            Assert.False(CanvasGamePlay.Ins.warning.activeSelf);
            // The boss comes in 9 to 11 units to the right of the hero.
            Assert.InRange(Enemy<Boss4>().transform.position.x - Hero.transform.position.x, 9, 11);
            NoErrors();
        }

        [Fact]
        public void DeathsAndStraysAdvanceTheWavesToTheWin()
        {
            // Level 99 sends two enemies, then a single one that is moved out of the arena below.
            Play(99);
            WaitUntil(() => Live().Count == 2, 3);
            Assert.True(ClearArena(15));
            WaitUntil(() => Enemies().Length == 1, 4);
            Assert.Equal(1, Spawn.currentWave);
            var stray = Enemies()[0];
            float exp = Exp();
            // Placing the enemy at World/BoundRight counts it as gone: within 0.1 s it is
            // inactive, the counter is 0 and the hero has gained experience, as for a kill.
            stray.transform.position = Engine.Find("World/BoundRight").transform.position;
            Run(0.1f);
            Assert.False(stray.gameObject.activeSelf);
            Assert.Equal(0, Spawn.countEnemy);
            Assert.True(Exp() > exp);
            // The win still follows, so a stray at the bound ends the level like a death.
            WaitUntil(() => Win, 6);
            NoErrors();
        }

        [Fact]
        public void SurvivalRoundsLoadFreshMapsUntilTheHeroFalls()
        {
            // In survival mode the first round is map 1 and World/Survival is shown.
            Play(1, mode: ModeGame.Servival);
            Assert.Equal(1, Spawn.currentMapServival);
            Assert.True(Engine.Find("World/Survival").activeSelf);
            Assert.Equal("1", GameManager.Ins.uiGamePlay.txtWave.text);
            // The map chosen for the round is read from the private randomOldMap field and must be
            // between 1 and 10.
            int map = (int)Kit.Get(Spawn, "randomOldMap");
            Assert.InRange(map, 1, 10);
            // Every enemy of each wave is felled until the round counter moves past 1, however
            // many waves the round has.
            while (Spawn.currentMapServival == 1)
            {
                WaitUntil(() => Enemies().Length > 0, 6);
                foreach (var e in Enemies()) Fell(e);
            }
            Assert.True(GameManager.Ins.uiGamePlay.imgClear.gameObject.activeSelf);
            // The next round picks a different map than the one just cleared.
            Assert.NotEqual(map, (int)Kit.Get(Spawn, "randomOldMap"));
            WaitUntil(() => GameManager.Ins.uiGamePlay.txtWave.text == "2" && Live().Count > 0, 6);
            // A blow far above the hero's health, owned by a live enemy, drops him and brings the
            // more-lives popup.
            Hero.TakeDamage(new DamageAttack { damage = 1e6f, canHurt = true, characterController = Live()[0] });
            WaitUntil(() => CanvasGamePlay.Ins.popupControl.goMoreLive.gameObject.activeSelf, 9);
            // Refusing the extra life leads to game over, and no win popup is shown.
            Host.Tap("Canvas/Popups/MoreLive/btnNo");
            WaitUntil(() => CanvasGamePlay.Ins.popupControl.gameover.gameObject.activeInHierarchy, 2);
            Assert.False(Win);
            NoErrors();
        }

        [Fact]
        public void EnemiesScaleWithTheirLevelAndStartAfterAGrace()
        {
            // Level 98 brings two enemies whose scales tell them apart: 1 for the first and 1.5
            // for the other.
            Play(98);
            WaitUntil(() => Live().Count == 2, 3);
            var e1 = Live().First(x => x.transform.localScale.x == 1);
            var e3 = Live().First(x => x.transform.localScale.x == 1.5f);
            // This blow comes right after the spawn, inside the grace time, so currentHP still
            // equals hp.
            e1.TakeDamage(new DamageAttack { damage = 1, canHurt = true });
            Assert.Equal(e1.hp, e1.currentHP);
            // The first enemy's hp comes from GameManager.GetHp with level 1 and its hpStart.
            Assert.Equal(GameManager.GetHp(1, e1.hpStart), e1.hp, 2);
            // The 1.5-scale enemy has hp × 1.15 × 1.15 × 1.1 ≈ hp × 1.455 and attack × 1.08 × 1.08
            // × 1.1 ≈ attack × 1.283, checked to 1 and 2 decimals.
            Assert.Equal(e1.hp * 1.15f * 1.15f * 1.1f, e3.hp, 1);
            Assert.Equal(e1.attack * 1.08f * 1.08f * 1.1f, e3.attack, 2);
            Assert.InRange(e1.coinDrop, 0, 3);
            // Once 0.7 s have passed the grace is over, and the same 1-point blow lowers currentHP
            // by 1.
            Run(0.7f);
            e1.TakeDamage(new DamageAttack { damage = 1, canHurt = true });
            Run(0.1f);
            Assert.Equal(e1.hp - 1, e1.currentHP, 2);
            NoErrors();
        }

        [Fact]
        public void HitEnemyFlashesShowsItsBarAndFallsIntoThePoolWithItsRewards()
        {
            // Level 101's melee enemy is waited for until it is striking, so it is in reach of the
            // hero's attack.
            Play(101);
            WaitUntil(() => Live().Count == 1 && Pose(Live()[0]) == "aniAtt", 8);
            var e = Enemy<EnemyCloseFight>();
            // Setting the death event to AddScore, with a listener registered for it, lets the
            // test check that the event is posted when the enemy dies.
            e.typeEventWhenDie = EventID.AddScore;
            bool posted = false;
            dorteDex.EventDispatcher.Instance.RegisterListener(EventID.AddScore, _ => posted = true);
            Host.Hold(e.transform.position.x > Hero.transform.position.x ? "MoveRight" : "MoveLeft", Engine.FrameStep);
            // The Attack button is held down through ETCInput until the first hit lands, instead
            // of for a fixed time.
            ETCInput.SetButton("Attack", true);
            WaitUntil(() => e.currentHP < e.hp, 1);
            ETCInput.SetButton("Attack", false);
            // Right after the hit, the mesh uses shader[0]; 0.3 s later it is back on shader[1].
            Assert.Same(e.shader[0], e.mesh.materials[0].shader);
            Assert.True(e.parentHeal.activeSelf);
            // The bar's _ClipRight equals currentHP / hp, so a 30 % loss gives 0.7.
            Assert.Equal(e.currentHP / e.hp, e.barHeal._ClipRight, 3);
            // The damage text is "-" and the hp lost, formatted with "f0" (no decimals), so a loss
            // of 12.6 reads "-13".
            Assert.Contains(Shots("TxtLoseHp"), g => g.GetComponent<TMPro.TextMeshPro>().text == "-" + (e.hp - e.currentHP).ToString("f0"));
            Run(0.3f);
            Assert.Same(e.shader[1], e.mesh.materials[0].shader);
            // Two seconds without a hit hide the health bar again.
            Run(2);
            Assert.False(e.parentHeal.activeSelf);
            int quests = Quest();
            float exp = Exp();
            while (!e.isDead) Strike(e, 0.3f);
            Assert.Equal("aniDie", Pose(e));
            // One ItemCoin object is active for each coin in coinDrop.
            Assert.Equal(e.coinDrop, Shots("ItemCoin").Count);
            Assert.True(Exp() > exp);
            WaitUntil(() => !e.gameObject.activeSelf, 3);
            // The dead enemy goes back under ObjectPool, inactive, and only then is the quest
            // counter checked.
            Assert.Equal("ObjectPool", e.transform.parent.name);
            Assert.Equal(quests + 1, Quest());
            Assert.True(posted);
            NoErrors();
        }

        /// <summary>
        /// Reads the hero's private totalExp; the tests only compare it before and after a kill.
        /// </summary>
        float Exp() => (float)Kit.Get(Hero, "totalExp");

        static int Quest()
        {
            DataAchievement quests = null;
            // DataQuest.json is loaded again on every call, so the count returned is the one saved
            // after the kill, not a value held in memory.
            Utils.LoadGameData("DataQuest.json", ref quests, "");
            return quests.GetAchievement(TypeQuest.breaker1).current;
        }

        // ------------------------------------------------------------------ the rules

        [Theory]
        [InlineData(97)]   // a wave of two enemy types
        [InlineData(115)]  // a wave of one type
        public void TwoPartWaveSendsTheRestWhenItsFirstPartIsThinned(int level)
        {
            // Each level sends a first part of two enemies; the rest of the wave must not come
            // while both are alive.
            Play(level);
            WaitUntil(() => Live().Count == 2, 3);
            Run(0.5f);
            Assert.Equal(2, Live().Count);
            // Felling one of the two is enough: the counter drops to 1, then two more arrive,
            // making 3 living enemies within 3 s.
            Fell(Live()[0]);
            Assert.Equal(1, Spawn.countEnemy);
            WaitUntil(() => Spawn.countEnemy == 3 && Live().Count(x => !x.isDead) == 3, 3);
            // Felling all of them ends the wave and the level wins.
            foreach (var e in Enemies()) Fell(e);
            Assert.Equal(0, Spawn.countEnemy);
            WaitUntil(() => Win, 6);
            NoErrors();
        }

        /// <summary>
        /// Each row gives a survival round and what that round must set: the damage bonus in
        /// percent, the private ratioDropGold value and the range of the chosen map; rounds 1, 6,
        /// 11 and 21 give bonuses of 0, 5, 10 and 15.
        /// </summary>
        [Theory]
        [InlineData(1, 0, 55, 1, 10)]
        [InlineData(6, 5, 30, 21, 35)]
        [InlineData(11, 10, 25, 40, 55)]
        [InlineData(21, 15, 15, 65, 80)]
        public void SurvivalTierFollowsTheRound(int round, int bonus, int gold, int firstMap, int lastMap)
        {
            Play(1, walkIn: false, mode: ModeGame.Servival);
            // The counter is set one below the round under test before the private loader runs;
            // the values in each row belong to that round.
            Spawn.currentMapServival = round - 1;
            // LoadDataMapServival is private, so it is called through reflection on the spawn
            // manager.
            typeof(SpawnManager).GetMethod("LoadDataMapServival", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Spawn, null);
            Assert.Equal(bonus, Spawn.ratioDamageSurvival);
            Assert.Equal(gold, (int)Kit.Get(Spawn, "ratioDropGold"));
            Assert.InRange((int)Kit.Get(Spawn, "randomOldMap"), firstMap, lastMap);
            // A fresh enemy1 taken from the pool and set to level 1 after the load takes on the
            // survival bonus.
            var e = GameManager.Ins.enemyPrefab.GetEnemy(EnemyType.enemy1).Spawn(Vector3.zero).GetComponent<EnemyControl>();
            e.Init(1, EnemyType.enemy1);
            // Hp and attack are the level-1 values times (100 + bonus) / 100, with the product
            // formed before the division: a bonus of 5 gives 1.05 times the level-1 value.
            Assert.Equal(GameManager.GetHp(1, e.hpStart) * (100 + bonus) / 100, e.hp, 2);
            Assert.Equal(GameManager.GetDamage(1, e.attackStart) * (100 + bonus) / 100, e.attack, 2);
            NoErrors();
        }

        [Fact]
        public void BouncedPlayerShotGoesOnFromTheGround()
        {
            Play(101, walkIn: false);
            // The shot is built as a prefab with a trigger collider and a BulletPlayer set to
            // bounce, then spawned at (5, -1.2).
            var shot = Kit.Prefab("BouncingShot", g =>
            {
                g.AddComponent<CircleCollider2D>().isTrigger = true;
                var b = g.AddComponent<BulletPlayer>();
                b.canBound = true;
                b.timeMove = 0.2f;
            }).Spawn(new Vector3(5, -1.2f, 0));
            // It moves down at -45 degrees, and the bounce is taken as the moment the private
            // isGrounded field turns true.
            shot.GetComponent<BulletPlayer>().Move(1, -45f);
            WaitUntil(() => (bool)Kit.Get(shot.GetComponent<BulletPlayer>(), "isGrounded"), 1);
            var bounce = shot.transform.position;
            Run(0.2f);
            // In the next 0.2 s it goes more than 0.5 further right and more than 0.5 higher, so
            // it leaves the ground upward instead of stopping.
            Assert.True(shot.transform.position.x > bounce.x + 0.5f);
            Assert.True(shot.transform.position.y > bounce.y + 0.5f);
            NoErrors();
        }

        [Fact]
        public void PlainShotThatLandsLeavesItsMoveBehind()
        {
            Play(101, walkIn: false);
            var prefab = Kit.Prefab("PlainShot", g =>
            {
                g.AddComponent<CircleCollider2D>().isTrigger = true;
                g.AddComponent<BulletControl>().timeMove = 1f;
            });
            var shot = prefab.Spawn(new Vector3(5, -1.2f, 0));
            // Moved down and to the right, the plain shot lands and goes inactive within 1 s.
            shot.GetComponent<BulletControl>().Move(new Vector2(5, -5));
            WaitUntil(() => !shot.activeSelf, 1);
            var again = prefab.Spawn(new Vector3(2, 1, 0));
            // The next spawn returns the same pooled object.
            Assert.Same(shot, again);
            // It stays at its new spawn position for 1.2 s, past its timeMove of 1, so the earlier
            // move does not carry over.
            Run(1.2f);
            Assert.True(again.activeSelf);
            Assert.Equal(new Vector3(2, 1, 0), again.transform.position);
            NoErrors();
        }

        // ------------------------------------------------------------------ shots and effects

        /// <summary>A trigger box that deals the owner's attack (tag AttackPlayer for the hero's, AttackEnemy for an enemy's).</summary>
        static void Hitbox(GameObject g, string tag, BaseCharacterController owner, float size = 1)
        {
            // The tag picks the side the box hurts with, AttackPlayer or AttackEnemy, and the
            // DamageController's typeChar and characterController both come from the owner.
            g.tag = tag;
            var box = g.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(size, size);
            var d = g.AddComponent<DamageController>();
            d.typeChar = owner is PlayerControl ? TypeCharacter.Actor : TypeCharacter.Enemy;
            d.characterController = owner;
        }

        /// <summary>
        /// Builds a named prefab through Kit.Prefab with the given setup callback; callers spawn it
        /// themselves.
        /// </summary>
        static GameObject Made(string name, Action<GameObject> build) => Kit.Prefab(name, build);

        EnemyControl ReadyEnemy()
        {
            // Level 101 with the walk-in, waiting until its one enemy has passed its spawn grace,
            // so that hits made by the tests count.
            Play(101);
            WaitUntil(() => Enemies().Length == 1 && (bool)Kit.Get(Enemies()[0], "canStart"), 4);
            return Enemies()[0];
        }

        [Fact]
        public void HeroShotsStrikeHomeAndLeaveTheirEffects()
        {
            var e = ReadyEnemy();
            // Shots start 0.8 above the enemy's position, inside its body.
            var at = e.transform.position + new Vector3(0, 0.8f);
            var area = Made("Area", g => Hitbox(g, "AttackPlayer", Hero));
            // The arrow carries the Area prefab as its effectArea.
            var arrow = Made("Hawkeye", g => { g.AddComponent<BoxCollider2D>().isTrigger = true; g.AddComponent<BulletHawkeye>().effectArea = area; }).Spawn(at);
            arrow.GetComponent<BulletHawkeye>().characterController = Hero;
            // A single step is enough for the arrow to hit, go inactive and leave an Area at the
            // enemy's x (to 0 decimals), owned by the hero.
            Engine.Step();
            Assert.False(arrow.activeSelf);
            var spot = Shots("Area")[0];
            Assert.Equal(e.transform.position.x, spot.transform.position.x, 0);
            Assert.Same(Hero, spot.GetComponent<DamageController>().characterController);
            WaitUntil(() => !spot.activeSelf, 0.5f);

            var ice = Made("IceShard", g => g.AddComponent<EffectSkill>());
            // The frost effect places an ice shard at the enemy's x but at its own posY of -1.7;
            // the slash leaves a spark on the hit.
            Made("Frost", g => { g.AddComponent<BoxCollider2D>().size = new Vector2(3, 3); var i = g.AddComponent<EffectIce>(); i.effect = ice; i.posY = -1.7f; }).Spawn(at);
            var spark = Made("Spark", g => g.AddComponent<SpriteRenderer>());
            Made("Slash", g => { g.AddComponent<BoxCollider2D>().size = new Vector2(3, 3); g.AddComponent<CollisionSkill>().effect = spark; }).Spawn(at);
            Engine.Step();
            var shard = Shots("IceShard")[0].transform.position;
            Assert.Equal(e.transform.position.x, shard.x, 0);
            Assert.Equal(-1.7f, shard.y);
            var flash = Shots("Spark")[0];
            // The spark starts at a scale between 0.15 and 0.2 and has reached 0.3 when it goes
            // inactive.
            Assert.InRange(flash.transform.localScale.x, 0.15f, 0.2f);
            WaitUntil(() => !flash.activeSelf, 0.5f);
            Assert.Equal(0.3f, flash.transform.localScale.x, 3);

            // The seeker looks for enemies on layer 12 and bosses on layer 13.
            var seeker = Made("Seeker", g =>
            {
                var f = g.AddComponent<BulletFollow>();
                f.canMove = true;
                f.LayerEnemy = 1 << 12;
                f.LayerBoss = 1 << 13;
            }).Spawn(e.transform.position + new Vector3(-4, 0.8f));
            // Four units from the enemy it locks on and closes in within 0.5 s.
            float d0 = Vector2.Distance(seeker.transform.position, e.transform.position);
            Run(0.5f);
            Assert.Same(e.transform, seeker.GetComponent<BulletFollow>().target);
            Assert.True(Vector2.Distance(seeker.transform.position, e.transform.position) < d0);
            // Out of reach it drifts by the hero, and takes the enemy again once it is back in range.
            seeker.transform.position = e.transform.position + new Vector3(-9, 0.8f);
            Engine.Step();
            Assert.Same(Hero.transform, seeker.GetComponent<BulletFollow>().target);
            seeker.transform.position = e.transform.position + new Vector3(-4, 0.8f);
            Engine.Step();
            Assert.Same(e.transform, seeker.GetComponent<BulletFollow>().target);
            NoErrors();
        }

        [Fact]
        public void EnemyShotsLandMissilesHomeAndShieldsStopTheHerosShots()
        {
            ReadyEnemy();
            var boom = Made("Boom", g => g.AddComponent<SpriteRenderer>());
            // The shot used is the bullet set on enemy2's EnemyShoot, spawned 3 units left of and
            // 0.5 above the hero.
            var lob = global::Play.Enemies.Prefab(EnemyType.enemy2).GetComponent<EnemyShoot>().bullet.Spawn(Hero.transform.position + new Vector3(-3, 0.5f));
            lob.GetComponent<MovementCurve>().Init();
            // Landing shows as the body turning kinematic; from then on the collider is off and
            // the shot keeps its height for 1.5 s, then is gone within another 1.5 s.
            WaitUntil(() => lob.GetComponent<Rigidbody2D>().isKinematic, 2);
            Assert.False(lob.GetComponent<Collider2D>().enabled);
            float y = lob.transform.position.y;
            Run(1.5f);
            Assert.Equal(y, lob.transform.position.y);
            WaitUntil(() => !lob.activeSelf, 1.5f);

            var missile = Made("Missile", g =>
            {
                var c = g.AddComponent<CircleCollider2D>();
                c.isTrigger = true;
                var m = g.AddComponent<Missile>();
                // bulletCollider is a private field, set through Kit.Set before the missile is
                // used.
                Kit.Set(m, "bulletCollider", c);
                m.Explosion = boom;
            }).Spawn(Hero.transform.position + new Vector3(4, 3));
            // Fired from 4 right and 3 above the hero, the missile is gone within 4 s and leaves
            // exactly one explosion.
            missile.GetComponent<Missile>().Shoot(true);
            WaitUntil(() => !missile.activeSelf, 4);
            Assert.Single(Shots("Boom"));

            // The web, set to react to the Player tag, is placed on the hero; after one step it is
            // inactive and a second active explosion is on screen.
            var web = Made("Web", g => { g.AddComponent<BoxCollider2D>().isTrigger = true; var t = g.AddComponent<TriggerEnemy>(); t.tagTarget = "Player"; t.eff = boom; }).Spawn(Hero.transform.position + new Vector3(0, 1));
            Engine.Step();
            Assert.False(web.activeSelf);
            Assert.Equal(2, Shots("Boom").Count);

            // A hero hitbox spawned inside the enemy shield is switched off by it, and the shield
            // stays up.
            var shield = Made("Shield", g => { g.AddComponent<BoxCollider2D>().size = new Vector2(2, 2); g.AddComponent<CollistionEnemy>(); }).Spawn(new Vector3(8, 0));
            var shot = Made("HeroShot", g => Hitbox(g, "AttackPlayer", Hero)).Spawn(new Vector3(8, 0));
            Engine.Step();
            Assert.False(shot.activeSelf);
            Assert.True(shield.activeSelf);
            NoErrors();
        }

        [Fact]
        public void MovingEffectLoopsItsRectangleAndPausesWhenHidden()
        {
            Play(101, walkIn: false);
            var fx = Made("Frame", g => g.AddComponent<EffectMove>()).Spawn(Vector3.zero);
            // These positions are the effect's own local path: x reaches 153 after 0.5 s, and y is
            // -46 after 0.15 s more.
            Run(0.5f);
            Assert.Equal(153f, fx.transform.localPosition.x, 0);
            Run(0.15f);
            Assert.Equal(-46f, fx.transform.localPosition.y, 0);
            // While inactive it keeps its position for a full second.
            fx.SetActive(false);
            var held = fx.transform.localPosition;
            Run(1);
            Assert.Equal(held, fx.transform.localPosition);
            fx.SetActive(true);
            // Active again, it comes back to the origin within 1 s.
            WaitUntil(() => fx.transform.localPosition == Vector3.zero, 1);
            NoErrors();
        }

        // ------------------------------------------------------------------ each enemy acts as its class

        [Fact]
        public void MeleeEnemyWalksUpStrikesAndFalls()
        {
            // The melee enemy walks up and strikes within 8 s, and the blow lands at a distance
            // between 0.5 and 2 units.
            Play(101);
            WaitUntil(() => Live().Count == 1, 3);
            var e = Enemy<EnemyCloseFight>();
            float hp = Hero.currentHP;
            WaitUntil(() => Hero.currentHP < hp, 8);
            Assert.InRange(Mathf.Abs(e.transform.position.x - Hero.transform.position.x), 0.5f, 2f);
            // Clearing this one enemy wins level 101.
            Assert.True(ClearArena(10));
            WaitUntil(() => CanvasGamePlay.Ins.popupControl.win.gameObject.activeSelf, 6);
            NoErrors();
        }

        [Fact]
        public void ShooterLobsFromAfarAndFiresStraightUpClose()
        {
            Play(102);
            // Level 102's shooter is waited for until its attack pose.
            WaitUntil(() => Live().Count == 1 && Pose(Live()[0]) == "aniAtt", 6);
            var e = Enemy<EnemyShoot>();
            float hp = Hero.currentHP;
            WaitUntil(() => Shots("BulletEnemy2").Count > 0, 2);
            var shot = Shots("BulletEnemy2")[0].transform;
            float y0 = shot.position.y;
            // Its first shot climbs at least 0.3 within 0.5 s, rising before it comes down on the
            // hero.
            WaitUntil(() => shot.position.y > y0 + 0.3f, 0.5f);
            WaitUntil(() => Hero.currentHP < hp, 3);
            // The hero is hit while more than 4 units away from the shooter.
            Assert.True(Mathf.Abs(e.transform.position.x - Hero.transform.position.x) > 4);
            // After the hero walks closer, a shot tweened with DOTween shows up.
            Host.Hold("MoveRight", 0.6f);
            WaitUntil(() => Shots("BulletEnemy2").Any(b => DG.Tweening.DOTween.IsTweening(b.transform)), 4);
            WaitUntil(() => Pose(e) != "aniAtt", 3);
            // The for-loop steps one frame per pass and checks that the attack pose does not come
            // back for timeAttack - 0.1 s after the pose ends.
            for (float t = 0; t < e.timeAttack - 0.1f; t += Engine.FrameStep, Engine.Step()) Assert.NotEqual("aniAtt", Pose(e));   // the next shot waits its time
            NoErrors();
        }

        [Fact]
        public void Enemy3HoldsItsSlamThroughHitsThenSlams()
        {
            Play(103);
            // Enemy3's held slam pose is waited for; a strike during it lowers its hp, yet the
            // pose does not change.
            WaitUntil(() => Live().Count == 1 && Pose(Live()[0]) == "aniAtkHoldUp", 8);
            var e = Enemy<Enemy3>();
            float hp = Hero.currentHP, ehp = e.currentHP;
            Strike(e, 0.4f);
            Assert.True(e.currentHP < ehp);
            Assert.Equal("aniAtkHoldUp", Pose(e));
            // The slam still hurts the hero within 1.5 s.
            WaitUntil(() => Hero.currentHP < hp, 1.5f);
            NoErrors();
        }

        [Fact]
        public void Enemy4ChargesAcrossTheArena()
        {
            Play(104);
            WaitUntil(() => Live().Count == 1, 3);
            var e = Enemy<Enemy4>();
            // Each time the hero steps out of its reach after a swing, it walks after him or charges.
            for (int i = 0; i < 6 && Pose(e) != "aniSkill1"; i++)
            {
                WaitUntil(() => Pose(e) == "aniAtt", 8);
                Host.Hold("MoveLeft", 0.5f);
                WaitUntil(() => Pose(e) == "aniSkill1" || Pose(e) == "aniAtt", 3);
            }
            Assert.Equal("aniSkill1", Pose(e));
            // The charge shows one TxtSkill text.
            Assert.Single(Shots("TxtSkill"));
            WaitUntil(() => Pose(e) == "aniSkill3", 2);
            float x = e.transform.position.x, hp = Hero.currentHP;
            WaitUntil(() => Pose(e) == "aniNormal", 3);
            // From aniSkill3 to aniNormal the enemy moves 9 units (to one decimal, so 8.95 to
            // 9.05), and the hero is hurt on the way.
            Assert.Equal(9f, Mathf.Abs(e.transform.position.x - x), 1);
            Assert.True(Hero.currentHP < hp);
            NoErrors();
        }

        [Fact]
        public void Enemy5DashesAndDodgesHalfTheHits()
        {
            // Enemy5 is waited for until its attack pose.
            Play(105);
            WaitUntil(() => Live().Count == 1 && Pose(Live()[0]) == "aniAtt", 8);
            var e = Enemy<Enemy5>();
            float x = e.transform.position.x, hp = Hero.currentHP;
            WaitUntil(() => Pose(e) == "aniAtk3", 1);
            // Before aniAtk3 it moves 3 units (to one decimal) and the hit lands.
            Assert.Equal(3f, Mathf.Abs(e.transform.position.x - x), 1);
            Assert.True(Hero.currentHP < hp);
            int dodged = 0, taken = 0;
            // Up to 30 short strikes, stopping once both a hit and a dodge have been seen or the
            // enemy is dead; a dodge is seen as the aniSkill pose.
            for (int i = 0; i < 30 && (dodged == 0 || taken == 0) && !e.isDead; i++)
            {
                float before = e.currentHP;
                Strike(e, 0.1f);
                if (e.currentHP < before) taken++;
                if (Pose(e) == "aniSkill") dodged++;
            }
            // The message shows both counts when the assert fails.
            Assert.True(dodged > 0 && taken > 0, $"dodged {dodged} taken {taken}");
            NoErrors();
        }

        [Fact]
        public void Enemy6CastsAnEffectThatFollowsTheHero()
        {
            Play(106);
            // Enemy6's cast shows as one active EffectFollow.
            WaitUntil(() => Shots("EffectFollow").Count == 1, 8);
            var e = Enemy<Enemy6>();
            var effect = Shots("EffectFollow")[0];
            float hp = Hero.currentHP, ex = e.transform.position.x;
            Host.Hold("MoveLeft", 1f);
            // As the hero walks away, the effect moves with him until it is within 0.3 of his x.
            WaitUntil(() => Mathf.Abs(effect.transform.position.x - Hero.transform.position.x) < 0.3f, 3);
            Run(1.5f);
            // In the next 1.5 s he loses at least twice the enemy's attack, less 0.01 for float
            // rounding, so the effect hits more than once; the caster keeps its x all the while.
            Assert.True(hp - Hero.currentHP >= 2 * e.attack - 0.01f);
            Assert.Equal(ex, e.transform.position.x);
            WaitUntil(() => !effect.activeSelf, 3);
            NoErrors();
        }

        [Fact]
        public void Enemy6BackFromThePoolLeavesAnotherCastersEffect()
        {
            Play(116);   // one Enemy6, then two: the first comes back from the pool
            WaitUntil(() => Shots("EffectFollow").Count == 1, 8);
            var first = Enemy<Enemy6>();
            // The first Enemy6 is felled, goes back to the pool and returns as one of the next
            // wave's two.
            Fell(first);
            WaitUntil(() => Live().Count == 2, 8);
            WaitUntil(() => Shots("EffectFollow").Count == 1, 8);
            var effect = Shots("EffectFollow")[0];
            // The effect's caster is taken from the DamageController under it, and it must be the
            // other Enemy6.
            var caster = effect.GetComponentInChildren<DamageController>().characterController;
            Assert.NotSame(first, caster);
            // The returned first one is felled again, and its death must not end the other
            // caster's effect.
            Fell(first);
            WaitUntil(() => !first.gameObject.activeSelf, 3);
            Assert.True(effect.activeSelf);   // the other's effect stays out
            NoErrors();
        }

        [Fact]
        public void Enemy7ShootsEveryThirdAttackAndBlinksAway()
        {
            Play(107);
            // Enemy7's aniSkill pose, within 12 s, is its third attack, which fires one
            // BulletEnemy7.
            WaitUntil(() => Live().Count == 1 && Pose(Live()[0]) == "aniSkill", 12);
            var e = Enemy<Enemy7>();
            float hp = Hero.currentHP;
            WaitUntil(() => Shots("BulletEnemy7").Count == 1, 1);
            WaitUntil(() => Hero.currentHP < hp, 1);
            // The shot is gone once it has hit, and the hitbox at triggerAtt[0] is off.
            Assert.Empty(Shots("BulletEnemy7"));
            Assert.False(e.triggerAtt[0].activeSelf);   // the third strike's hitbox closed with it
            bool blinked = false;
            // Up to 40 short strikes until effectDestroy shows.
            for (int i = 0; i < 40 && !blinked && !e.isDead; i++)
            {
                Strike(e, 0.1f);
                blinked = e.effectDestroy.gameObject.activeSelf;
            }
            float x0 = e.transform.position.x;
            WaitUntil(() => Mathf.Abs(e.transform.position.x - x0) > 2, 1);
            // The blink moves it between 2.8 and 3.4 units within 1 s.
            Assert.InRange(Mathf.Abs(e.transform.position.x - x0), 2.8f, 3.4f);
            WaitUntil(() => !e.effectDestroy.gameObject.activeSelf, 1);
            Assert.True(blinked);
            NoErrors();
        }

        [Fact]
        public void Enemy8LeapsToTheHeroAndRaisesSpikes()
        {
            Play(108);
            // Enemy8's leap shows as aniSkill, then aniSkill2.
            WaitUntil(() => Live().Count == 1 && Pose(Live()[0]) == "aniSkill", 8);
            var e = Enemy<Enemy8>();
            float hp = Hero.currentHP;
            WaitUntil(() => Pose(e) == "aniSkill2", 1);
            // It lands 1.3 units from the hero (to one decimal).
            Assert.Equal(1.3f, Mathf.Abs(e.transform.position.x - Hero.transform.position.x), 1);
            WaitUntil(() => Shots("EffectEnemy8").Count == 1, 1);
            WaitUntil(() => Hero.currentHP < hp, 1);
            // The spikes take at least 1.5 times its level-1 damage, less 0.01 for rounding.
            Assert.True(hp - Hero.currentHP >= 1.5f * GameManager.GetDamage(1, e.attackStart) - 0.01f);
            NoErrors();
        }

        [Fact]
        public void Enemy9ChargesThroughTheHero()
        {
            Play(109);
            // Enemy9's charge shows as aniSkill1; it hits the hero within 2 s and ends 9 units (to
            // one decimal) from where it started.
            WaitUntil(() => Live().Count == 1 && Pose(Live()[0]) == "aniSkill1", 8);
            var e = Enemy<Enemy9>();
            float hp = Hero.currentHP, x = e.transform.position.x;
            WaitUntil(() => Hero.currentHP < hp, 2);
            Run(1);
            Assert.Equal(9f, Mathf.Abs(e.transform.position.x - x), 1);
            NoErrors();
        }

        [Fact]
        public void Enemy9FightsOnAfterAMissedChargeAndAfterABlow()
        {
            Play(109);
            WaitUntil(() => Live().Count == 1 && Pose(Live()[0]) == "aniSkill1", 8);
            var e = Enemy<Enemy9>();
            float hp = Hero.currentHP;
            // The hero runs and dashes for the wall behind him: the charge stops short of him.
            Host.Hold("MoveLeft", 0.3f);
            Host.Hold("Dash", 0.05f);
            Run(1.5f);
            Assert.Equal(hp, Hero.currentHP);
            // It still hurts him within 3 s after the missed charge.
            WaitUntil(() => Hero.currentHP < hp, 3);
            // Struck, it still walks after the hero.
            for (int i = 0; i < 10 && !e.isHiting; i++) Strike(e, 0.2f);
            Assert.True(e.isHiting);
            Host.Hold("MoveRight", 1.5f);
            float gap = Mathf.Abs(e.transform.position.x - Hero.transform.position.x);
            // After being hit it closes more than 1 unit of the gap as the hero runs.
            WaitUntil(() => Mathf.Abs(e.transform.position.x - Hero.transform.position.x) < gap - 1, 3);
            NoErrors();
        }

        [Fact]
        public void Enemy10ThrowsShotsAndSummonsASkeletonToKill()
        {
            Play(110);
            // Level 110 shows two enemies and the counter is 2, so the summoned skeleton is
            // counted like any other enemy.
            WaitUntil(() => Live().Count == 2, 8);
            Assert.Equal(2, Spawn.countEnemy);
            WaitUntil(() => Shots("ShotEnemy10").Count == 1, 3);
            var shot = Shots("ShotEnemy10")[0].transform;
            float y = shot.position.y;
            // Its thrown shot is higher 0.2 s after it is seen.
            Run(0.2f);
            Assert.True(shot.position.y > y);
            var skeleton = Live().First(x => x.name.StartsWith("skeleton"));
            while (!skeleton.isDead) Strike(skeleton);
            // Killing the skeleton drops the counter to 1 and does not win the level while Enemy10
            // lives.
            Assert.Equal(1, Spawn.countEnemy);
            Assert.False(CanvasGamePlay.Ins.popupControl.win.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void Enemy11SendsAFireballAfterTheHero()
        {
            Play(111);
            // Enemy11's fireball appears while the hero is still; he then walks left to see it
            // follow.
            WaitUntil(() => Shots("FireBall").Count == 1, 8);
            var ball = Shots("FireBall")[0].transform;
            float hp = Hero.currentHP;
            Host.Hold("MoveLeft", 0.8f);
            WaitUntil(() => Hero.currentHP < hp, 4);
            // When he is hurt, the ball is within 1 unit of his posHeal point or already inactive.
            Assert.True(Vector2.Distance(ball.position, Hero.posHeal.position) < 1f || !ball.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void Enemy12RaisesASpikeUnderTheHero()
        {
            Play(112);
            // The spike rises at the hero's x (to one decimal).
            WaitUntil(() => Shots("Enemy12Skill").Count == 1, 8);
            var e = Enemy<Enemy12>();
            var spike = Shots("Enemy12Skill")[0];
            Assert.Equal(Hero.transform.position.x, spike.transform.position.x, 1);
            float hp = Hero.currentHP;
            WaitUntil(() => Hero.currentHP < hp, 1);
            // It takes 1.5 times the level-1 damage from attackStart, to one decimal.
            Assert.Equal(hp - 1.5f * GameManager.GetDamage(1, e.attackStart), Hero.currentHP, 1);
            WaitUntil(() => !spike.activeSelf, 2);
            // Its strikes hurt too.
            WaitUntil(() => Pose(e) == "aniAtt", 4);
            hp = Hero.currentHP;
            // After the spike is gone, its plain strike also hurts within 0.6 s of the aniAtt
            // pose.
            WaitUntil(() => Hero.currentHP < hp, 0.6f);
            NoErrors();
        }

        [Fact]
        public void Enemy12PlaysItsSkillThroughBlowsThenWaitsItsCooldown()
        {
            Play(112);
            // Enemy12's skill pose is aniSkill11; the hero steps in and attacks during it.
            WaitUntil(() => Live().Count == 1 && Pose(Live()[0]) == "aniSkill11", 8);
            var e = Enemy<Enemy12>();
            float hp = e.currentHP;
            Host.Hold("MoveRight", 0.35f);
            Host.Hold("Attack", 0.4f);
            // The blow lands, yet the skill plays on until it ends.
            Assert.True(e.currentHP < hp);
            WaitUntil(() => Pose(e) != "aniSkill11", 1);
            WaitUntil(() => Pose(e) == "aniAtt" || Pose(e) == "aniSkill11", 3);
            // After the skill the next pose is aniAtt, not the skill again.
            Assert.Equal("aniAtt", Pose(e));   // a strike next, not the skill again
            NoErrors();
        }

        // ------------------------------------------------------------------ the bosses

        [Fact]
        public void Boss4VolleysReflectsAndSplitsInTwo()
        {
            Play(113);
            // The boss appears after the warning, and the warning is off by then.
            WaitUntil(() => CanvasGamePlay.Ins.warning.activeSelf, 3);
            WaitUntil(() => Live().Count == 1, 5);
            var boss = Enemy<Boss4>();
            Assert.False(CanvasGamePlay.Ins.warning.activeSelf);
            float hp = Hero.currentHP;
            // Its Skill1 volley hurts the hero within 1 s.
            WaitUntil(() => Shots("Boss4Skill1").Count > 0, 2);
            WaitUntil(() => Hero.currentHP < hp, 1);
            // Up to 10 strikes until effectSkill3 is active.
            for (int i = 0; i < 10 && !boss.effectSkill3.activeSelf; i++) Strike(boss, 0.3f);
            WaitUntil(() => boss.effectSkill3.activeSelf, 2);
            // The split makes three live enemies within 15 s and a counter of 3, with the boss's
            // mesh hidden.
            WaitUntil(() => Live().Count == 3, 15);
            Assert.Equal(3, Spawn.countEnemy);
            Assert.False(boss.mesh.enabled);
            var clones = Live().Where(x => x != boss).ToList();
            // One clone is felled; the merge still happens with the other.
            Fell(clones[0]); // the merge goes on with the clone left
            // The merge ends with one live enemy and the boss mesh shown again, and the counter
            // back at 1.
            WaitUntil(() => Live().Count == 1 && boss.mesh.enabled, 12);
            Assert.Equal(1, Spawn.countEnemy);
            // The boss's hp is 0.6 times the two clones' currentHP added up (to 0 decimals):
            // clones at 0 and 50 give 30.
            Assert.Equal(0.6f * (clones[0].currentHP + clones[1].currentHP), boss.currentHP, 0);
            NoErrors();
        }

        [Fact]
        public void Boss4FallsWithBothOfItsClones()
        {
            Play(113);
            // The split can take up to 25 s without the test striking the boss.
            WaitUntil(() => Live().Count == 3, 25);
            var boss = Enemy<Boss4>();
            // Felling both clones leaves the counter at 1, the boss, and the level is still won
            // within 15 s with the counter at 0.
            foreach (var clone in Live().Where(x => x != boss).ToList()) Fell(clone);
            Assert.Equal(1, Spawn.countEnemy);
            WaitUntil(() => Win, 15);
            Assert.Equal(0, Spawn.countEnemy);
            NoErrors();
        }

        [Fact]
        public void Boss5LaysEggsSpitsPoisonAndTrapsTheHeroInSilk()
        {
            Play(114);
            // The hero walks in far enough for Boss5 to lay its three eggs; the counter is 4, the
            // boss and the eggs.
            Host.Hold("MoveRight", 1f);
            WaitUntil(() => Live().OfType<Boss5Egg>().Count() == 3, 8);
            Assert.Equal(4, Spawn.countEnemy);
            var boss = Enemy<Boss5>();
            // aniSkill1 comes after the poison.
            WaitUntil(() => Pose(boss) == boss.aniSkill1, 3);   // after the poison
            // During the dash the boss's attack equals the private attackSkill1Level value.
            Assert.Equal(Kit.Get(boss, "attackSkill1Level"), boss.attack);   // the dash hits with its own value
            Func<int> spiders = () => Live().Count(x => x.name.StartsWith("spider"));
            WaitUntil(() => spiders() > 0, 4);
            // Spiders come out while the counter stays at 4.
            Assert.Equal(4, Spawn.countEnemy);
            int hatched = spiders();
            // Each egg is struck until it is dead or inactive.
            foreach (var egg in Live().OfType<Boss5Egg>().ToList()) while (!egg.isDead && egg.gameObject.activeSelf) Strike(egg, 0.1f);
            hatched = spiders();
            // After the eggs are broken, 1 or 2 spiders are on screen and the counter is the boss
            // plus that number.
            Assert.InRange(hatched, 1, 2);
            Assert.Equal(1 + hatched, Spawn.countEnemy);
            Run(3);
            // Three more seconds bring no new spiders.
            Assert.Equal(hatched, spiders());
            // The boss comes within 1 unit of the hero; then every spider is killed, leaving the
            // counter at 1.
            WaitUntil(() => Mathf.Abs(boss.transform.position.x - Hero.transform.position.x) < 1f, 3);
            foreach (var spider in Live().Where(x => x.name.StartsWith("spider")).ToList()) while (!spider.isDead) Strike(spider, 0.2f);
            Assert.Equal(1, Spawn.countEnemy);
            // Its poison hurts where it lands and traps nobody; its silk, shot from beyond its reach, traps him.
            Host.Hold("MoveRight", 0.9f);
            WaitUntil(() => Pose(boss) == "aniSkill3", 12);
            float hp = Hero.currentHP;
            WaitUntil(() => Hero.currentHP < hp, 1.5f);
            // The poison hurt him but he is not caught.
            Assert.False(Hero.isCatching);
            // Up to 150 tenths of a second: when the boss is within 4.5 units the hero walks away
            // from it (left if the boss is past x = 4, else right), otherwise he waits, until the
            // silk catches him.
            for (int t = 0; t < 150 && !Hero.isCatching; t++)
                if (Mathf.Abs(boss.transform.position.x - Hero.transform.position.x) < 4.5f) Host.Hold(boss.transform.position.x > 4 ? "MoveLeft" : "MoveRight", 0.1f); else Run(0.1f);
            Assert.True(Hero.isCatching);
            // Being caught shows one Boss5Catch, and he is free again within 2 s.
            Assert.Single(Shots("Boss5Catch"));
            WaitUntil(() => !Hero.isCatching, 2);
            NoErrors();
        }
    }
}
