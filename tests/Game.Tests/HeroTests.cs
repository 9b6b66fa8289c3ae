/*
 * Plays scene 1 through the hero's controls and checks the results: start-up with saved level and
 * gear, walking, the attack chain, each hero's five skills, dash, hits taken and dealt, battle
 * items, the camera, experience and the stat formulas. Saves are written before Play starts the
 * level, through Equip, through Utils.SaveData with a HeroInfo2, or through PlayerPrefs for the
 * tutorial step and battle items. Input is given as named controls held through Host.Hold, and
 * time passes through Run. Host.Boot(Dir) starts the program again over the same folder, so a
 * second case in one test begins fresh but keeps the saves. Every test except the pure formula one
 * ends by requiring no engine errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using extension;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The hero's jobs in scene 1: start, move, attack, skills, dash, hits taken and dealt, battle items, camera.</summary>
    public class HeroTests : LevelTest
    {
        /// <summary>A hero's saved level, with an Iron Sword of the given rarity in the weapon slot.</summary>
        void Equip(TypeItemDetail rarity, int heroLevel = 1, HeroType type = HeroType.Player1)
        {
            // Bag item 7 is a level-1 sword marked equipped, and the hero's weapon slot 0 is then
            // pointed at id 7, so the bag file and the hero file agree through that id.
            var bag = new DataItem2();
            bag.listData.Add(new DataItemInfo2(7, 1, TypeItem.WeaponSword, rarity, 1) { isEquip = true });
            Utils.SaveData("DataItem.json", bag);
            var hero = new HeroInfo2 { isUnlock = true, currentLevel = heroLevel };
            hero.SetSlot(0, TypeItem.WeaponSword, true, 7);
            // The hero file name is DataHero followed by the enum's integer value, the same
            // pattern the tests write by hand as DataHero1, 2 and 3.
            Utils.SaveData("DataHero" + (int)type + ".json", hero);
        }

        /// <summary>
        /// Matches by name prefix, and only objects active in the hierarchy count, so objects that
        /// exist but are switched off are not seen.
        /// </summary>
        static bool Live(string name) => Engine.AllLive().Any(g => g.activeInHierarchy && g.name.StartsWith(name));

        [Fact]
        public void LevelStartSpawnsTheHeroWithHisLevelGearAndSkillsThenPlays()
        {
            // A Rare sword at hero level 5 with tutorial step 3; the map data is loaded in scene 0
            // before scene 1 starts.
            Equip(TypeItemDetail.Rare, heroLevel: 5);
            PlayerPrefs.SetInt("IntroStart", 3);
            Engine.LoadScene(0);
            MapControl.Ins.LoadDataMap();
            Engine.LoadScene(1);
            // The level is not yet playing after 2.5 s but is by 3.1 s, so the start sequence ends
            // in between.
            Run(2.5f);
            Assert.NotEqual(GameState.playing, GameManager.Ins.gameState);
            Run(0.6f);
            Assert.Equal(GameState.playing, GameManager.Ins.gameState);
            var sword = DataControl.Ins.dataItem.FindItem(1, TypeItem.WeaponSword, TypeItemDetail.Rare);
            Assert.Equal(5, Hero.level);
            // HP and crit rate come from the level formulas with bases 500 and 10; the crit rate
            // also adds the Rare sword's upgrade rate at item level 1.
            Assert.Equal(GameManager.GetHp(5, 500), Hero.hp, 2);
            Assert.Equal(GameManager.GetCritRate(5, 10) + DataControl.Ins.GetRateUpgrade(TypeItem.WeaponSword, sword, 1), Hero.critRate, 2);
            Assert.Equal(TypeItemDetail.Rare, Hero.typeItemDetail);
            Assert.Equal("Knight", TextAt("Canvas/HUD/txtHero"));
            Assert.Equal(1f, Host.At("Canvas/HUD/imgHp").GetComponent<Image>().fillAmount);
            // Skills 1-3 are unlocked at level 5; 4 and 5 show the lock.
            var locked = GameManager.Ins.inputControl.iconLockSkill;
            Assert.NotSame(locked, Host.At("Canvas/Controls/Skill3").GetComponent<Image>().sprite);
            Assert.Same(locked, Host.At("Canvas/Controls/Skill4").GetComponent<Image>().sprite);
            // Holding the control of a locked skill casts nothing.
            Host.Hold("Skill4", 0.1f);
            Assert.False(Hero.isSkill);
            // The camera follows the hero, within the first arena.
            var bounds = GameManager.Ins.cameraControl.mainCamera.GetComponent<ProCamera2DNumericBoundaries>();
            // The first arena spans x from -8 to 17.2; the camera test below uses the same 17.2
            // for the right edge.
            Assert.Equal(-8f, bounds.LeftBoundary, 2);
            Assert.Equal(17.2f, bounds.RightBoundary, 2);
            // The camera's only target is the hero's posFollow transform, not his root.
            Assert.Same(Hero.posFollow, ProCamera2D.Instance.CameraTargets.Single().TargetTransform);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HeroWalksBothWaysFacingTheWayHeGoes()
        {
            var hero = Play();
            float x = hero.transform.position.x;
            // Half a second held moves him more than 2 units and flips him to face that way.
            // Keyboard D and A drive the same moves, and a 0.1 s press of A flips him back with no
            // distance check.
            Host.Hold("MoveLeft", 0.5f);
            Assert.True(hero.transform.position.x < x - 2);
            Assert.True(hero.isFlipChar);
            x = hero.transform.position.x;
            Host.Hold("D", 0.5f);
            Assert.True(hero.transform.position.x > x + 2);
            Assert.False(hero.isFlipChar);
            Host.Hold("A", 0.1f);
            Assert.True(hero.isFlipChar);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void NormalAttackChainsThreeHitsOrFiveWithLegendaryGear()
        {
            var hits = new List<string>();
            // Records every animation started on his skeleton. The distinct names beginning with
            // "attack" must equal the first three of Hero.atk in order, so a plain hero's chain
            // stops after three hits.
            Play().ani.state.Start += e => hits.Add(e.animation.name);
            Host.Hold("Attack", 2);
            Assert.Equal(Hero.atk.Take(3), hits.Distinct().Where(a => a.StartsWith("attack")));
            // A fresh boot over the same folder with Legendary gear: the chain now plays the whole
            // of Hero.atk, whose fifth entry atk[4] the camera test also reads.
            Host.Boot(Dir);
            Equip(TypeItemDetail.Legendary);
            hits.Clear();
            Play().ani.state.Start += e => hits.Add(e.animation.name);
            Host.Hold("Attack", 2.5f);
            Assert.Equal(Hero.atk, hits.Distinct().Where(a => a.StartsWith("attack")));
            Assert.Empty(Engine.Errors);
        }

        // What each skill shows, per hero (skills 1 to 5).
        static readonly Dictionary<HeroType, Func<PlayerControl, bool>[]> SkillSeen = new Dictionary<HeroType, Func<PlayerControl, bool>[]>
        {
            [HeroType.Player1] = new Func<PlayerControl, bool>[] { p => Live("BulletSlash"), p => !p.mesh.enabled && CanvasGamePlay.Ins.imgDark.activeSelf, p => p.bonusAttack > 0, p => p.canAddBlood, p => CanvasGamePlay.Ins.imgDark.activeSelf && Live("BulletSky") },
            [HeroType.Player2] = new Func<PlayerControl, bool>[] { p => p.triggerAtt[0].activeSelf, p => p.isProtect && Live("effectSkill2"), p => GameManager.Ins.uiGamePlay.effectBuff.activeSelf, p => Live("Player2Skill4"), p => Live("Player2Skill5") },
            [HeroType.Player3] = new Func<PlayerControl, bool>[] { p => Live("Arrow20"), p => Live("ArrowHeavy"), p => p.bonusAttack > 0, p => Live("ArrowSkill4"), p => Live("BulletFall") },
            [HeroType.Player5] = new Func<PlayerControl, bool>[] { p => Live("Boomerang"), p => CanvasGamePlay.Ins.imgDark2.activeSelf, p => Live("Blade"), p => p.bonusAttack > 0, p => CanvasGamePlay.Ins.imgDark2.activeSelf },
        };

        /// <summary>
        /// striking lists the skills that must take HP from the target. For example, "145" for
        /// Player2 means skills 1, 4 and 5; the other skills only need their SkillSeen sign.
        /// SkillSeen has no Player4 row, so that hero has no case here.
        /// </summary>
        [Theory]
        [InlineData(HeroType.Player1, "125")]
        [InlineData(HeroType.Player2, "145")]
        [InlineData(HeroType.Player3, "1245")]
        [InlineData(HeroType.Player5, "1235")]
        public void EachHeroCastsHisFiveSkillsWithTheirCooldownsAndHits(HeroType type, string striking)
        {
            // Level 15, so all five skills are open; at level 5 only three are.
            Utils.SaveData("DataHero" + (int)type + ".json", new HeroInfo2 { isUnlock = true, currentLevel = 15 });
            var hero = Play(type, 1);
            EnterArena();
            // The nearest enemy is picked again each round, since an earlier skill may have killed
            // the last target.
            Func<EnemyControl> near = () => Enemies().OrderBy(e => Mathf.Abs(e.transform.position.x - hero.transform.position.x)).FirstOrDefault();
            for (int i = 1; i <= 5; i++)
            {
                Run(1);
                var target = near();
                Func<float> dx = () => target.transform.position.x - hero.transform.position.x;
                // Beside him: a step or so away, facing it.
                for (int t = 0; t < 40 && (Mathf.Abs(dx()) > 1.4f || Mathf.Abs(dx()) < 0.8f); t++)
                    Host.Hold((dx() < 0) == (Mathf.Abs(dx()) > 1.4f) ? "MoveLeft" : "MoveRight", 0.05f);
                // The loop above takes at most 40 steps. It walks toward the target when it is
                // farther than 1.4 and away when it is closer than 0.8, because the condition
                // compares the direction with the distance: dx = -3 gives MoveLeft (toward the
                // target), and dx = -0.5 gives MoveRight (away from it).
                float hp = target.currentHP;
                // A 0.02 s press toward the target turns him to face it with almost no movement.
                Host.Hold(dx() < 0 ? "MoveLeft" : "MoveRight", 0.02f);
                Host.Hold("Skill" + i, 0.02f);
                Assert.True(hero.isSkill);
                // The cooldown overlay shows as soon as the cast starts.
                Assert.True(Host.At("Canvas/Controls/Skill" + i + "/imgCoolDown").activeSelf);
                bool seen = false;
                // Polls up to 50 × 0.02 = 1 s for the skill's visible sign.
                for (int k = 0; k < 50 && !seen; k++) { Run(0.02f); seen = SkillSeen[type][i - 1](hero); }
                Assert.True(seen, "skill " + i);
                // Waits up to 4 s for the skill to end, then 1.5 s more so its hits can land
                // before HP is compared.
                for (int k = 0; k < 40 && hero.isSkill; k++) Run(0.1f);
                Run(1.5f);
                // A striking skill takes HP from the enemy beside the hero.
                if (striking.Contains(i.ToString())) Assert.True(target.isDead || target.currentHP < hp, "skill " + i + " hits");
            }
            // Still cooling down (20 s): skill 5 again does nothing.
            Host.Hold("Skill5", 0.02f);
            Assert.False(hero.isSkill);
            // Nothing a skill used is left lying in the scene (skill 5's marks go with their holder).
            Assert.DoesNotContain(Engine.AllLive(), g => g.transform.parent == null && g.name.StartsWith("Point"));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>Pause, then Restart: the same hero comes back for the level again.</summary>
        void Restart()
        {
            // Escape opens the pause popup, given 0.5 s to show; after Restart, 3.5 s pass for the
            // level to start over.
            Host.Hold("Escape", 0.1f);
            Run(0.5f);
            Host.Tap("Canvas/Popups/Pause/Panel/btnRestart");
            Run(3.5f);
        }

        [Fact]
        public void RestartDuringASkillBringsTheHeroBackFreeOfIt()
        {
            // Hero 2's shield is up: after the restart he is hurt again, and the shield is gone.
            Utils.SaveData("DataHero2.json", new HeroInfo2 { isUnlock = true, currentLevel = 15 });
            var hero = Play(HeroType.Player2, 1);
            Host.Hold("Skill2", 0.02f);
            // 1.2 s so the shield is up before the restart.
            Run(1.2f);
            Assert.True(hero.isProtect);
            Restart();
            // The restart keeps the same hero object, so its skill state has to be cleared on it
            // rather than rebuilt.
            Assert.Same(hero, Hero);
            Assert.False(((Player2Control)hero).effectSkill2.activeSelf);
            EnterArena();
            // An enemy strike now hurts him, so the shield's protection did not carry over.
            Strike(Enemies().First());
            Assert.True(hero.currentHP < hero.hp);
            // Hero 3 walking and shooting (skill 4): after the restart he stands still, and can cast it again.
            Host.Boot(Dir);
            Utils.SaveData("DataHero3.json", new HeroInfo2 { isUnlock = true, currentLevel = 15 });
            hero = Play(HeroType.Player3, 1);
            Host.Hold("Skill4", 0.02f);
            Run(0.3f);
            Restart();
            // After the restart he stays put for a second, so skill 4's walking has stopped. Cast
            // again, the skill ends within 4 s and leaves him standing still.
            float x = hero.transform.position.x;
            Run(1);
            Assert.Equal(x, hero.transform.position.x, 3);
            Host.Hold("Skill4", 0.02f);
            Assert.True(hero.isSkill);
            for (int k = 0; k < 40 && hero.isSkill; k++) Run(0.1f);
            Assert.False(hero.isSkill);
            x = hero.transform.position.x;
            Run(1);
            Assert.Equal(x, hero.transform.position.x, 3);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DashMovesSixUnitsUnhurtThenWaitsItsLockout()
        {
            var hero = Play();
            float x = hero.transform.position.x;
            // A 0.1 s press dashes him at once, protected and with the cooldown overlay showing.
            // By 0.4 s he is 6 units right, to one decimal, and unprotected again.
            Host.Hold("Dash", 0.1f);
            Assert.True(hero.isProtect);
            Assert.True(Host.At("Canvas/Controls/Dash/imgCoolDown").activeSelf);
            Run(0.3f);
            Assert.Equal(x + 6, hero.transform.position.x, 1);
            Assert.False(hero.isProtect);
            // Dashing again straight away does nothing: he stays at x + 6.
            Host.Hold("Dash", 0.02f);
            Run(0.4f);
            Assert.Equal(x + 6, hero.transform.position.x, 1);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EnemyHitsLowerTheHpBarWithABloodFlash()
        {
            var hero = Play();
            EnterArena();
            bool flashed = false;
            // Polls up to 300 × 0.02 = 6 s for his first HP loss, noting whether the blood image
            // showed at any step.
            for (int t = 0; t < 300 && hero.currentHP == hero.hp; t++) { Run(0.02f); flashed |= CanvasGamePlay.Ins.imgBlood.activeSelf; }
            Assert.True(flashed);
            // The HP bar's fill is the share of max HP left; for example, 400 of 500 gives 0.8.
            Assert.Equal(hero.currentHP / hero.hp, Host.At("Canvas/HUD/imgHp").GetComponent<Image>().fillAmount, 3);
            Assert.True(hero.currentHP < hero.hp);
            // The floating text for the hero's loss starts with a minus sign.
            Assert.StartsWith("-", Engine.AllLive().First(g => g.name.StartsWith("TxtLoseHpPlayer") && g.activeInHierarchy).GetComponent<TMPro.TextMeshPro>().text);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HitsShockUnlessProtectedShieldedOrReflected()
        {
            Utils.SaveData("DataHero2.json", new HeroInfo2 { isUnlock = true, currentLevel = 1 });
            var hero = Play(HeroType.Player2);
            EnterArena();
            var enemy = Enemies().First();
            // timeShock 1 makes the freeze last one second: 0.5 s held still, then 0.6 s more,
            // passes it.
            enemy.timeShock = 1;
            // A shocking hit: stars, the hero frozen and deaf to the controls for its time.
            Strike(enemy, shock: true);
            Assert.True(hero.isShocked && hero.stock.activeSelf);
            float x = hero.transform.position.x;
            Host.Hold("MoveRight", 0.5f);
            Assert.Equal(x, hero.transform.position.x, 3);
            Run(0.6f);
            Assert.False(hero.isShocked);
            // The item shield: no loss.
            float hp = hero.currentHP;
            hero.isProtectByItem = true;
            Strike(enemy);
            Assert.Equal(hp, hero.currentHP);
            hero.isProtectByItem = false;
            // Skill 2 (shield): protected, and half the strike goes back to the enemy.
            Host.Hold("Skill2", 0.02f);
            Run(0.4f);
            float enemyHp = enemy.currentHP;
            Strike(enemy);
            Assert.Equal(hp, hero.currentHP);
            // Under the shield, a strike of attack A costs the enemy A / 2; an attack of 40, for
            // example, takes 20.
            Assert.Equal(enemyHp - enemy.attack / 2, enemy.currentHP, 1);
            // Boss 5's catch holds the hero still for its time.
            Run(4);
            // Catch(1.5) holds him for a full second of pressing; after 0.6 s more, 1.6 s in all,
            // a 0.3 s press moves him over a unit.
            hero.Catch(1.5f);
            x = hero.transform.position.x;
            Host.Hold("MoveRight", 1f);
            Assert.Equal(x, hero.transform.position.x, 3);
            Run(0.6f);
            Host.Hold("MoveRight", 0.3f);
            Assert.True(hero.transform.position.x > x + 1);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AttacksDamageEnemiesAndCountTheComboOnScreen()
        {
            var hero = Play();
            EnterArena();
            // Attacks until the combo counter reaches 2, then checks that the on-screen number
            // shows the counter.
            AttackUntil(() => GameManager.Ins.uiGamePlay.countComboHit >= 2);
            Assert.Equal(GameManager.Ins.uiGamePlay.countComboHit.ToString(), TextAt("Canvas/HUD/ComboHit/txtComboHit"));
            Assert.True(Live("TxtLoseHp") || Live("TxtCrit"));
            // Two seconds with no hit end the combo.
            Host.Hold("MoveLeft", 0.02f);
            // 2.5 s with no hit resets countComboHit to 0, while totalComboHit keeps the hits
            // already counted.
            Run(2.5f);
            Assert.Equal(0, GameManager.Ins.uiGamePlay.countComboHit);
            Assert.True(GameManager.Ins.uiGamePlay.totalComboHit >= 2);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HitDamageIsTheComboHitsShareOfAttackPlusCritical()
        {
            Utils.SaveData("DataHero1.json", new HeroInfo2 { isUnlock = true, currentLevel = 3 });
            var hero = Play();
            EnterArena();
            var enemy = Enemies().OrderBy(e => Mathf.Abs(e.transform.position.x - hero.transform.position.x)).First();
            // Base attack 50 through the level formula for level 3, the same formula checked at
            // level 2 in the last test.
            float attackStart = GameManager.GetDamage(3, 50);
            // The first hit is attackStart plus attPerMin (100) percent of it; a crit adds critHit percent.
            hero.critRate = -1;
            var hit = hero.triggerAtt[0].GetComponent<DamageController>();
            hero.NormalAttack();
            Assert.Equal(attackStart * 2, hit.GetDamage().damage, 2);
            Assert.False(hit.GetDamage().isCrit);
            // ResetCombo makes the second NormalAttack the first hit of the chain again, with the
            // same doubled damage.
            hero.ResetCombo();
            hero.critRate = 100;
            hero.NormalAttack();
            Assert.Equal(attackStart * 2 * (1 + hero.critHit / 100f), hit.GetDamage().damage, 2);
            Assert.True(hit.GetDamage().isCrit);
            // critHit is the level formula on base 150; at level 2 it gives 154, as the last test
            // shows.
            Assert.Equal(GameManager.GetCritHit(3, 150), hero.critHit);
            // The hit lands: a crit marker shows and the enemy loses what the hit carries.
            float hp = enemy.currentHP;
            float damage = hit.GetDamage().damage;
            // The hit is applied directly, and HP does not go below 0.
            enemy.TakeDamage(hit.GetDamage());
            Run(0.1f);
            Assert.Equal(Mathf.Max(0, hp - damage), enemy.currentHP, 1);
            Assert.True(Live("TxtCrit") && Live("ImgCrit"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void BattleItemsTickedInTheShopAreUsedUpAtLevelStart()
        {
            // Skills 1 and 4 are bought and ticked; skill 2 is bought but not ticked. Level start
            // uses up only the ticked ones: their buy and use prefs drop to 0, Skill2buy stays 1,
            // and two item icons show.
            foreach (var n in new[] { 1, 4 }) { PlayerPrefs.SetInt("Skill" + n + "buy", 1); PlayerPrefs.SetInt("Skill" + n + "use", 2); }
            PlayerPrefs.SetInt("Skill2buy", 1);
            var hero = Play();
            // One of the used items adds 500 to max HP.
            Assert.Equal(GameManager.GetHp(1, 500) + 500, hero.hp, 2);
            Assert.True(Host.At("Canvas/Controls/ItemUsed1").activeSelf && Host.At("Canvas/Controls/ItemUsed2").activeSelf);
            Assert.False(Host.At("Canvas/Controls/ItemUsed3").activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("Skill1buy") + PlayerPrefs.GetInt("Skill4buy") + PlayerPrefs.GetInt("Skill1use") + PlayerPrefs.GetInt("Skill4use"));
            Assert.Equal(1, PlayerPrefs.GetInt("Skill2buy"));
            // Time control: a tenth off every cooldown.
            Host.Hold("Skill1", 0.02f);
            // Skill 1's 6 s cooldown becomes 5.4 s.
            Assert.Equal(6 * 0.9f, GameManager.Ins.inputControl.btnSkills[0].timeCoolDown, 1);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void CameraFollowsWithinTheArenaAndShakesOnTheFinisher()
        {
            Equip(TypeItemDetail.Legendary);
            var hero = Play();
            var camera = GameManager.Ins.cameraControl.mainCamera.transform;
            // After 1.5 s the camera still moves with him. After 4 s more it stops at the right
            // boundary, 17.2 less 4 × aspect.
            Host.Hold("MoveRight", 1.5f);
            float x = camera.position.x;
            Host.Hold("MoveRight", 0.5f);
            Assert.True(camera.position.x > x);
            Host.Hold("MoveRight", 4f);
            Assert.Equal(17.2f - 4 * GameManager.Ins.cameraControl.mainCamera.aspect, camera.position.x, 1);
            bool shook = false;
            // Clearing OnShakeCompleted lets a non-null value mark a new shake. Attacks run for up
            // to 150 × 0.02 = 3 s; with Legendary gear the shake comes on the fifth attack,
            // atk[4].
            ProCamera2DShake.Instance.OnShakeCompleted = null;
            for (int t = 0; t < 150 && !shook; t++) { Host.Hold("Attack", 0.02f); shook = ProCamera2DShake.Instance.OnShakeCompleted != null; }
            Assert.True(shook);
            Assert.Equal(hero.atk[4], hero.ani.state.GetCurrent(0).animation.name);
            // Another big shake while this one runs shakes anew.
            ProCamera2DShake.Instance.OnShakeCompleted = null;
            // A BigShake during a running shake sets the completion callback again.
            GameManager.Ins.cameraControl.BigShake();
            Assert.NotNull(ProCamera2DShake.Instance.OnShakeCompleted);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ExperienceUpToTheTopLevelIsSaved()
        {
            Utils.SaveData("DataHero1.json", new HeroInfo2 { isUnlock = true, currentLevel = 99 });
            var hero = Play();
            // Posting LevelUp with the experience needed after level 99 takes him to level 100,
            // and SaveExp writes both that level and an exp above 0 to his file.
            dorteDex.EventDispatcher.Instance.PostEvent(EventID.LevelUp, DataControl.Ins.GetNextExp(99));
            hero.SaveExp();
            Assert.Equal(100, hero.level);
            Assert.Equal(100, Saved().currentLevel);
            Assert.True(Saved().exp > 0);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void StatsAddRawBonusesThenScaleAndFinalBonusesScaleThenAdd()
        {
            // Raw bonuses add their flat amounts first, then scale: (100 + 20) × (1 + 0.5) = 180.
            // A final bonus scales, then adds: 180 × 1.2 + 10 = 226.
            var attribute = new Attribute(100);
            attribute.AddRawBonus(new RawBonus(20));
            attribute.AddRawBonus(new RawBonus(0, 0.5f));
            Assert.Equal(180, attribute.FinalValue, 3);
            attribute.AddFinalBonus(new FinalBonus(10, 0.2f));
            Assert.Equal(226, attribute.FinalValue, 3);
            // A stack bonus of 5 capped at 2 stacks: three increases leave 2 stacks worth 10, so
            // the raw sum becomes 130. ResetStack brings the value back to 226.
            var stack = new CountDownStackRawBonus(2, 5);
            stack.Run(attribute);
            attribute.AddRawBonus(stack);
            stack.IncreaseStack(); stack.IncreaseStack(); stack.IncreaseStack();
            Assert.Equal(2, stack.CurrentStack);
            Assert.Equal(10, stack.BaseValue);
            Assert.Equal((130 * 1.5f) * 1.2f + 10, attribute.FinalValue, 3);
            stack.ResetStack();
            Assert.Equal(226, attribute.FinalValue, 3);
            // CriticalRate starts at 0.1 + 0.05 = 0.15. The raw bonus (0.1, 0.1) raises it to
            // 0.35, with both of its parts added as plain amounts.
            var percent = new CriticalRate(0.1f, 0.05f);
            Assert.Equal(0.15f, percent.FinalValue, 4);
            percent.AddRawBonus(new RawBonus(0.1f, 0.1f));
            Assert.Equal(0.35f, percent.FinalValue, 4);
            Assert.Equal(132, GameManager.GetResultItem(2, 100, new[] { 10, 20 }));
            Assert.Equal(127, GameManager.GetRewardSurvival(2), 3);
            Assert.Equal(121, GameManager.GetResult(2, 100, 10), 3);
            // In the level formulas at level 2, damage grows by 8% and HP by 15%, each compounded
            // twice.
            Assert.Equal(50 * 1.08f * 1.08f, GameManager.GetDamage(2, 50), 3);
            Assert.Equal(500 * 1.15f * 1.15f, GameManager.GetHp(2, 500), 2);
            Assert.Equal(154, GameManager.GetCritHit(2, 150));
            Assert.Equal(12, GameManager.GetCritRate(2, 10));
        }
    }
}
