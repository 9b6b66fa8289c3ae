/*
 * Checks engine timing and persistence through the game's own scripts. It covers a button's press
 * animation under a frozen time scale, a delayed call counted in scaled time, and PlayerPrefs and
 * map saves that outlive Host.Boot over the same folder. Each test loads objects between
 * Engine.BeginLoad and EndLoad, or through Engine.LoadScene, and then moves time forward with Run.
 */
using extension;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The stand-ins' work that the scripts lean on, through the scripts.</summary>
    public class EngineTests : GameTest
    {
        [Fact]
        public void PressAnimationEndsAndCallsBack()
        {
            Engine.BeginLoad();
            Managers.Sound();
            var button = Kit.Obj<Button>("Button");
            Engine.EndLoad();
            bool called = false;
            button.AnimateBtn(() => called = true);
            // With time scale 0 the press animation still finishes between 0.04 s and 0.1 s, so it
            // runs on unscaled time and leaves the scale at 1.
            Time.timeScale = 0;
            Run(0.04f);
            Assert.False(called);
            Run(0.06f);
            Assert.True(called);
            Assert.Equal(1f, button.transform.localScale.x, 3);
        }

        [Fact]
        public void DelayedCallWaitsScaledTime()
        {
            Engine.BeginLoad();
            var mono = Kit.Obj<SoundManager>("Sound");
            Engine.EndLoad();
            int calls = 0;
            // The delay is 1 s: nothing happens by 0.9 s, and the callback runs once by 1.1 s in
            // total.
            mono.StartDelayMethod(1f, () => calls++);
            Run(0.9f);
            Assert.Equal(0, calls);
            Run(0.2f);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void SavedPrefIsReadAfterRestart()
        {
            PlayerPrefs.SetInt("DataHeroEquip", 3);
            PlayerPrefs.SetInt("UpdateDataMap", 1);
            // Booting again over the same folder keeps the prefs just written, so the map reads
            // hero 3 from them.
            Host.Boot(Dir);
            Engine.BeginLoad();
            var map = Kit.Obj<MapControl>("MapControl");
            Engine.EndLoad();
            Assert.Equal(HeroType.Player3, map.heroType);
        }

        [Fact]
        public void MapSaveIsReadBackAfterRestart()
        {
            Engine.LoadScene(0);
            MapControl.Ins.SetMapCurrent(1, 4);
            Host.Boot(Dir);
            Engine.LoadScene(0);
            MapControl.Ins.LoadDataMap();
            Assert.Equal(1, MapControl.Ins.dataMap.currentStage);
            Assert.Equal(4, MapControl.Ins.dataMap.currentMapPlaying);
        }

        [Fact]
        public void WithoutSaveTheBundledMapIsRead()
        {
            Engine.LoadScene(0);
            MapControl.Ins.LoadDataMap();
            Assert.Equal(2, MapControl.Ins.dataMap.listStage.Count);
            Assert.Equal(1, MapControl.Ins.dataMap.listStage[0].listLevel[0].status);
            Assert.Equal(0, MapControl.Ins.dataMap.listStage[0].listLevel[1].status);
        }
    }
}
