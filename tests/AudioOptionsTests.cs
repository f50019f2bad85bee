using System;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Audio.Pools;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Hosting;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Zenject;
using Time = UnityEngine.Time;

namespace Galdelio.Tests
{
    /// <summary>Pause, options and audio through the host's start (the project context with MasterInstaller).</summary>
    [Collection("Engine")]
    public class AudioOptionsTests
    {
        private static DiContainer Start(string dataPath = null)
        {
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", dataPath ?? Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            EngineLoop.Reset();
            Host.Start();
            return ProjectContext.Instance.Container;
        }

        private static void Steps(int frames)
        {
            for (var i = 0; i < frames; i++) EngineLoop.Step();
        }

        private static bool Playing(AudioClip clip) => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.clip == clip && s.isPlaying);

        [Fact]
        public void PauseStopsGameTimeAndDipsTheMixerUntilResumed()
        {
            var container = Start();
            var gameState = container.Resolve<IGameState>();
            gameState.TitleScreen = false;
            container.Resolve<IPauseMenuController>();
            container.Resolve<ISFXService>().Init();

            HostInput.Press("Pause");
            var screen = Host.Execute("wait 2");

            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("Resume", screen);
            var mixer = container.Resolve<AudioMixer>();
            Assert.Equal("DipEnvironment", mixer.currentSnapshot.name);

            Host.Execute("click Resume");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(gameState.GamePaused.Value);
            Assert.Equal("Default", mixer.currentSnapshot.name);
        }

        [Fact]
        public void OptionsSetInTheMenuAreAppliedAtTheNextStart()
        {
            var dataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Start(dataPath);
            Host.Execute("click Options");
            Host.Execute("click Audio");
            Host.Execute("set Slider #0 = 0.25");
            Host.Execute("click Back");
            Host.Execute("click Graphics");
            Host.Execute("set Dropdown #1 = 0");
            Host.Execute("set Toggle #1 = false");
            Host.Execute("set Slider #1 = 1.2");

            var container = Start(dataPath);
            Host.Execute("wait 2");

            Assert.Equal(0.25f, container.Resolve<IMusicService>().CurrentVolume(), 3);
            Assert.Equal(1280, Screen.width);
            Assert.False(container.Resolve<IPreferencesService>().ParallaxEnabled);
            Assert.Equal(18, ((UIDirector)container.Resolve<IUIDirector>()).Default.FontSize);
        }

        [Fact]
        public void QueuedMusicFollowsAndCombatInterruptResumesIt()
        {
            var music = Start().Resolve<IMusicService>();
            var region = AudioClip.Create("Region", 44100, 2, 44100, false);
            var next = AudioClip.Create("Next", 44100 * 60, 2, 44100, false);
            var combat = AudioClip.Create("Combat", 44100, 2, 44100, false);

            music.QueueMusic(region, 8, 0f);
            music.QueueMusic(next, 8, 0f);
            Steps(2);
            Assert.True(Playing(region));
            Steps(70);
            Assert.True(Playing(next));

            music.PlayInterrupt(combat, true);
            Steps(120);
            Assert.True(Playing(combat));
            Assert.False(Playing(next));

            music.StopInterruptAndResume();
            Steps(120);
            Assert.True(Playing(next));
        }

        [Fact]
        public void SoundEffectsGrowThePoolWhenItRunsDryAndReturnToIt()
        {
            var container = Start();
            var sfx = container.Resolve<ISFXService>();
            var pool = container.Resolve<SFXSourcePool>();
            var clip = AudioClip.Create("Hit", 44100, 2, 44100, false);

            for (var i = 0; i < 10; i++) sfx.Play(clip);

            Assert.Equal(11, pool.NumActive);
            Assert.Equal(11, pool.NumTotal);
            Steps(110);
            Assert.Equal(1, pool.NumActive);
        }
    }
}
