using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, as a player types it: a fresh save from the menu through the tutorial to the first level's first kill.</summary>
    public class JourneyTests : LevelTest
    {
        [Fact]
        public void FromTheMenuThroughTheTutorialToTheFirstKillOfLevelOne()
        {
            Engine.LoadScene(0);
            foreach (var line in new[] { "wait 2", "tap Canvas/Home/btnPlay", "wait 8", "tap Canvas/Home/Story/btnSkip", "wait 6" })
                Host.Command(line);
            Assert.Equal(1, Engine.ActiveScene);
            Assert.Contains("Canvas/Intro/fill/btnClick [button]", Host.Show());
            for (int i = 0; i < 5; i++) { Host.Command("tap Canvas/Intro/fill/btnClick"); Host.Command("wait 1.2"); }
            Host.Command("wait 4");
            EnterArena();
            AttackUntil(() => Engine.ActiveScene == 0, 90);
            Host.Command("wait 2");
            Assert.Equal(2, PlayerPrefs.GetInt("IntroStart")); // the tutorial recorded (1), then the menu moved on to its own (2)
            Host.Command("tap Canvas/SelectLevel/listStage/Stage1/1");
            Host.Command("wait 1");
            Assert.Contains("Level 1 - Stage 1", Host.Show());
            Host.Command("tap Canvas/SelectLevel/MissionTargetUI/btnPlay");
            Host.Command("wait 4");
            Assert.Equal(1, Engine.ActiveScene);
            Assert.Equal(GameState.playing, GameManager.Ins.gameState);
            Assert.Contains("Player1(Clone) at x -2.8", Host.Show());
            EnterArena();
            int wave = Spawn.countEnemy;
            Assert.True(wave > 0);
            AttackUntil(() => Spawn.countEnemy < wave);
            Assert.Empty(Engine.Errors);
        }
    }
}
