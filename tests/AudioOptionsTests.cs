/*
 * Starts the whole game through Host and checks pause, options, music and sound effects by
 * resolving services from the project container and stepping frames. Start points
 * GALDELIO_DATA_PATH at a folder, new unless one is passed in, then resets the engine loop and
 * starts the host, so each test begins with no saved preferences. Passing the same folder to two
 * starts is how the tests check that options are kept. Clips are created in code at 44,100 samples
 * a second, so a 44,100-sample clip lasts one second, or 60 steps. Playing looks for any playing
 * AudioSource in the scene that holds the given clip.
 */
using System;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Audio.Enums;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Audio.Managers;
using Galdelio.Assets.Code.Galdelio.Audio.Monobehaviors;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using Galdelio.Assets.Code.Galdelio.UI;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Hosting;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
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

        /// <summary>
        /// True if any AudioSource holds the clip and is playing; which source it is does not
        /// matter.
        /// </summary>
        private static bool Playing(AudioClip clip) => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.clip == clip && s.isPlaying);

        [Fact]
        public void PauseStopsGameTimeAndDipsTheMixerUntilResumed()
        {
            // The game state is moved off the title screen, and the pause menu controller and
            // effects service are created, before the Pause press.
            var container = Start();
            var gameState = container.Resolve<IGameState>();
            gameState.TitleScreen = false;
            container.Resolve<IPauseMenuController>();
            container.Resolve<ISFXService>().Init();

            HostInput.Press("Pause");
            // Two frames let the press register and the menu appear; Execute returns the screen
            // text that the Contains checks search.
            var screen = Host.Execute("wait 2");

            // Pausing sets the time scale to 0 and switches the mixer to DipEnvironment; Resume
            // restores 1 and Default.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("Resume", screen);
            var mixer = container.Resolve<AudioMixer>();
            Assert.Equal("DipEnvironment", mixer.currentSnapshot.name);

            Host.Execute("click Resume");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(gameState.GamePaused.Value);
            Assert.Equal("Default", mixer.currentSnapshot.name);

            // Options replace the menu until Back; Quit ends the program.
            HostInput.Press("Pause");
            Host.Execute("wait 2");
            // Each click returns the new screen: Options shows its title, and Back shows the pause
            // menu's Quit button again.
            Assert.Contains("Title: Options\n", Host.Execute("click Options"));
            Assert.Contains("ButtonTextInspector: Quit\n", Host.Execute("click Back"));
            // Quitting is observed through EngineLoop.QuitRequested.
            Host.Execute("click Quit");
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void ReturnToTitleAsksThenLeavesTheGameForTheTitleMenu()
        {
            Start();
            // 300 frames for the game scene to load and the opening storylet to appear.
            Host.Execute("click New Game");
            Host.Execute("wait 300");
            // The opening storylet's panel is up (a primary panel with its art as the minor secondary).
            HostInput.Press("Pause");
            Host.Execute("wait 2");
            Assert.Contains("Title: Returning to Title Screen\n", Host.Execute("click Return To Title Screen"));
            // After Yes, 200 frames for the title scene to load; by then time must run at 1 again
            // and Init Game must be unloaded.
            Host.Execute("click Yes");
            var screen = Host.Execute("wait 200");

            Assert.Contains("ButtonTextInspector: New Game\n", screen);
            Assert.DoesNotContain("The Maiden Voyage", screen);
            Assert.True(SceneManager.GetSceneByName("Title Screen").isLoaded);
            Assert.False(SceneManager.GetSceneByName("Init Game").isLoaded);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void OptionsSetInTheMenuAreAppliedAtTheNextStart()
        {
            // The same folder is passed to both starts, so the second one reads what the first
            // saved.
            var dataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Start(dataPath);
            Host.Execute("click Options");
            Host.Execute("click Audio");
            // The checks below show that slider #0 sets the music volume and slider #1 the effects
            // volume.
            Host.Execute("set Slider #0 = 0.25");
            Host.Execute("set Slider #1 = 0.6");
            Host.Execute("click Back");
            Host.Execute("click Graphics");
            // Dropdown #0 = 0 gives quality level 0, dropdown #1 = 0 a 1280-wide screen, and
            // toggle #1 off turns parallax off. Slider #0 = 1.5 sets the canvas scale, and slider
            // #1 = 1.2 gives font size 18.
            Host.Execute("set Dropdown #0 = 0");
            Host.Execute("set Dropdown #1 = 0");
            Host.Execute("set Toggle #1 = false");
            Host.Execute("set Slider #0 = 1.5");
            Host.Execute("set Slider #1 = 1.2");
            Host.Execute("click Back");
            // The controls page offers its Done button only (no remapping in the game's code).
            Assert.Contains("DoneButton [button]\n", Host.Execute("click Controls"));
            Assert.Contains("ButtonTextInspector: Graphics\n", Host.Execute("click DoneButton"));

            // A restart in the same folder; two frames later every saved value must be applied.
            var container = Start(dataPath);
            Host.Execute("wait 2");

            Assert.Equal(0.25f, container.Resolve<IMusicService>().CurrentVolume(), 3);
            Assert.Equal(0.6f, container.Resolve<ISFXService>().CurrentVolume(), 3);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal(1280, Screen.width);
            Assert.False(container.Resolve<IPreferencesService>().ParallaxEnabled);
            var director = (UIDirector)container.Resolve<IUIDirector>();
            Assert.Equal(18, director.Default.FontSize);
            Assert.All(director.Canvases, c => Assert.Equal(1.5f, c.scaleFactor));
            // This is checked as well because Assert.All passes on an empty list.
            Assert.NotEmpty(director.Canvases);
        }

        [Fact]
        public void QueuedMusicFollowsAndCombatInterruptResumesIt()
        {
            var music = Start().Resolve<IMusicService>();
            // Region and Combat last one second (60 frames). Next lasts sixty seconds, so it is
            // still playing when interrupted.
            var region = AudioClip.Create("Region", 44100, 2, 44100, false);
            var next = AudioClip.Create("Next", 44100 * 60, 2, 44100, false);
            var combat = AudioClip.Create("Combat", 44100, 2, 44100, false);

            music.QueueMusic(region, 8, 0f);
            music.QueueMusic(next, 8, 0f);
            // Region starts within 2 frames; by frame 72 it has ended and Next has begun.
            Steps(2);
            Assert.True(Playing(region));
            Steps(70);
            Assert.True(Playing(next));

            // The interrupt replaces Next, and after StopInterruptAndResume, Next plays again,
            // each checked 120 frames later.
            music.PlayInterrupt(combat, true);
            Steps(120);
            Assert.True(Playing(combat));
            Assert.False(Playing(next));

            music.StopInterruptAndResume();
            Steps(120);
            Assert.True(Playing(next));
        }

        [Fact]
        public void ResumingAfterAnInterruptPlaysTheQueuedTrackOnceAndWithNothingQueuedStaysSilent()
        {
            var music = Start().Resolve<IMusicService>();
            var region = AudioClip.Create("Region", 44100, 2, 44100, false);
            var combat = AudioClip.Create("Combat", 44100, 2, 44100, false);
            var errors = 0;
            // The callback is named so that it can be removed at the end; it counts exceptions
            // raised while frames run.
            Application.LogCallback count = (m, s, t) => errors += t == LogType.Exception ? 1 : 0;
            Application.logMessageReceived += count;

            // With nothing queued before the interrupt, there is nothing to resume.
            music.PlayInterrupt(combat, true);
            // 110 frames is past the one-second combat clip.
            Steps(110);
            music.StopInterruptAndResume();
            Steps(110);
            Assert.False(Playing(combat));
            Assert.Equal(0, errors);

            // Queued and then interrupted at once: after the resume, region plays, and 80 frames
            // later (past its 60) nothing has started it again.
            music.QueueMusic(region, 8, 0f);
            music.PlayInterrupt(combat, true);
            Steps(110);
            music.StopInterruptAndResume();
            Steps(110);
            Assert.True(Playing(region));
            // Once the resumed track ends, the queue is empty.
            Steps(80);
            Assert.False(Playing(region));
            Application.logMessageReceived -= count;
        }

        [Fact]
        public void ATrackQueuedWhileTheNextWaitsOutItsDelayPlaysAfterIt()
        {
            var music = Start().Resolve<IMusicService>();
            var first = AudioClip.Create("First", 44100, 2, 44100, false);
            var second = AudioClip.Create("Second", 44100, 2, 44100, false);
            var third = AudioClip.Create("Third", 44100, 2, 44100, false);

            // First lasts 60 frames; second is queued with a one-second delay, and third is queued
            // at frame 80 while that delay runs.
            music.QueueMusic(first, 8, 0f);
            music.QueueMusic(second, 8, 1f);
            // The first has ended and the second waits out its one-second delay.
            Steps(80);
            music.QueueMusic(third, 8, 0f);
            Steps(2);
            Assert.True(Playing(second));
            // 68 more frames, past the second's one-second length, and the third has followed it.
            Steps(68);
            Assert.True(Playing(third));
            Assert.False(Playing(second));
        }

        [Fact]
        public void EffectSourcesReturnAtTheirClipsEndAndTheAtmosphereSetAgainPlays()
        {
            var sfx = Start().Resolve<ISFXService>();
            // Play returns the source it used. At 50 frames the source is still active; at 65,
            // past the clip's 60, it has been deactivated.
            var effect = sfx.Play(AudioClip.Create("Effect", 44100, 2, 44100, false));
            Steps(50);
            Assert.True(effect.gameObject.activeSelf);
            Steps(15);
            Assert.False(effect.gameObject.activeSelf);

            // Stopped at once, then set again with the same clip; faded out, then set with another.
            var wind = AudioClip.Create("Wind", 44100 * 60, 2, 44100, false);
            var storm = AudioClip.Create("Storm", 44100 * 60, 2, 44100, false);
            // Checks that the same clip plays again after an immediate stop.
            sfx.SetAtmosphere(wind);
            sfx.StopAtmosphere();
            Steps(2);
            sfx.SetAtmosphere(wind);
            Steps(2);
            Assert.True(Playing(wind));
            // A one-second fade, then 70 frames so that it has ended; the next atmosphere must
            // start at volume 1.
            sfx.StopAtmosphere(1f);
            Steps(70);
            sfx.SetAtmosphere(storm);
            Steps(2);
            var atmosphere = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.clip == storm);
            Assert.True(atmosphere.isPlaying);
            Assert.Equal(1f, atmosphere.volume);
        }

        [Fact]
        public void ALoopStoppedWithAFadeAndStartedAgainPlaysAtFullVolume()
        {
            Start();
            // An actor's engine loop that fades out, started again before the fade ends.
            var actor = new GameObject("Actor").AddComponent<ActorAudioManager>();
            actor.gameObject.AddComponent<AudioSource>();
            actor.Forward = actor.gameObject.AddComponent<AudioLooper>();
            actor.Forward.MainClip = AudioClip.Create("Engine", 44100, 2, 44100, false);
            actor.Forward.OutroType = ClipIOType.Fade;
            actor.Forward.FadeOut = 1f;
            var source = actor.GetComponent<AudioSource>();

            // A second value of 1 starts the Forward loop, and 0 stops it with a one-second fade.
            // Restarted 20 frames in, a third of the way through the fade, the loop must be back
            // at full volume 60 frames later.
            actor.SetProperties(0f, 1f, 0f);
            Steps(10);
            actor.SetProperties(0f, 0f, 0f);
            Steps(20);
            actor.SetProperties(0f, 1f, 0f);
            Steps(60);
            Assert.True(source.isPlaying);
            Assert.Equal(1f, source.volume);
        }

        [Fact]
        public void TheRegionsMusicPlaysAndAHostileAgentInterruptsItWithCombatMusic()
        {
            var container = Start();
            var errors = 0;
            Application.logMessageReceived += (m, s, t) => errors += t == LogType.Exception ? 1 : 0;
            // The opening clicks, with shorter waits than the art tests use; exceptions are
            // counted from here and checked at the end.
            foreach (var step in new[] { "click New Game", "wait 300", "click Cast off", "wait 40", "click Onwards!", "wait 40", "click CloseButton", "wait 40" }) Host.Execute(step);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "Wilderness");
            // Parallax is on by default: each scene's background layer is set back in depth.
            Assert.All(UnityEngine.Object.FindObjectsOfType<ParallaxLayer>(), l => Assert.Equal(0.9f, l.transform.localScale.x, 3));

            // The locomotive's forward loop sounds while it accelerates.
            Host.Execute("hold Move_Vertical 1");
            Host.Execute("wait 10");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.name == "Forward");
            Host.Execute("release Move_Vertical");

            // A Marauder shot at takes the player as its opponent: within aggro range, combat music.
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            var agents = container.Resolve<IAgentService>();
            // Scenes that spawned already come first: each agent type has a population cap.
            var scene = UnityEngine.Object.FindObjectsOfType<SceneBehaviour>().Where(s => s.NodeGraph != null && s.GaldelioScene != null)
                .OrderBy(s => !agents.AnySpawnedInScene(s)).ThenBy(s => Vector2.Distance(s.transform.position, player.transform.position)).First();
            // Ordering on !AnySpawnedInScene puts scenes that already have agents first, since
            // false sorts before true, and ties go to the nearest scene. The loop then makes up to
            // 50 spawn attempts there.
            for (var i = 0; i < 50 && !agents.AnySpawnedInScene(scene); i++) container.Resolve<ISpawnService>().TrySpawn(scene);
            // A fresh spawn starts in the next frame.
            Host.Execute("wait 1");
            var agent = UnityEngine.Object.FindObjectsOfType<AgentController>().First(a => a.GetComponent<AgentBehaviour>().SceneBehaviour == scene);
            // It holds still until the shell strikes, with no other agent in the way.
            foreach (var other in UnityEngine.Object.FindObjectsOfType<AgentController>().Where(a => a != agent)) UnityEngine.Object.Destroy(other.gameObject);
            agent.enabled = false;
            // Up to three volleys: the agent is placed 120 units along the player's up axis, fire
            // is held for three frames, and 30 frames follow for the shell to land.
            for (var i = 0; i < 3 && agent.CurrentOpponent != player.gameObject; i++)
            {
                agent.transform.position = player.transform.position + player.transform.up * 120;
                Host.Execute("hold Fire1");
                Host.Execute("wait 3");
                Host.Execute("release Fire1");
                Host.Execute("wait 30");
            }
            Assert.Same(player.gameObject, agent.CurrentOpponent);
            // Re-enabled, the agent has up to 120 frames (12 waits of 10) to bring in the combat
            // music.
            agent.enabled = true;
            for (var i = 0; i < 12 && !UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == "Combat"); i++) Host.Execute("wait 10");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "Combat");

            // Out of range it no longer counts: the region's music comes back.
            agent.transform.position = player.transform.position + Vector3.up * 5000;
            // 5,000 units up is out of range, and 150 frames let the region's music return.
            Host.Execute("wait 150");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "Wilderness");

            Assert.Equal(0, errors);
        }
    }
}
