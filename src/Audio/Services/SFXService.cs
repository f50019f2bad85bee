/*
 * Plays sound effects on AudioSources spawned from a pool and routed to the mixer's SFX group, and
 * keeps one looping ambience source created in the constructor. Each one-shot source goes back to
 * the pool on a UniRx timer after its clip length; a looping source is handed to the caller and
 * not tracked. Init links the game's pause state to mixer snapshots. Volume is a linear percentage
 * converted to decibels on the exposed SFX volume parameter.
 */
using Galdelio.Assets.Code.Galdelio.Audio.Enums;
using Galdelio.Assets.Code.Galdelio.Audio.Helpers;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Audio.Pools;
using Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UniRx;
using Zenject;
using IDisposable = System.IDisposable;
using Time = UnityEngine.Time;

namespace Galdelio.Assets.Code.Galdelio.Audio.Services
{
    public class SFXService : ISFXService, IAffectsVolume
    {
        private static readonly string AUDIO_DIR = "Audio/";
        private static readonly string MIXER_PATH = "Mastering/Master";
        private static readonly string SFX_MIXER_NAME = "SFX";
        private static readonly string SFX_VOL = "SFXVolume";
        private static readonly int DEFAULT_PRIORITY = 8;
        private static readonly float DEFAULT_DELAY = 3f;

        private SFXSourcePool _factory;
        private AudioMixer _mixer;
        private readonly SnapshotList _snapshots;
        private AudioSource _atmosphereTrack;
        private IPreferencesService _preferencesService;
        private readonly IGameState _gameState;

        public SFXService(AudioMixer mixer, SnapshotList snapshots, SFXSourcePool factory, IPreferencesService preferencesService, SFXList sfxList, IGameState gameState)
        {
            _mixer = mixer;
            _snapshots = snapshots;
            _factory = factory;
            _preferencesService = preferencesService;
            _gameState = gameState;
            SFXList = sfxList;
            SetupAtmosphere();
        }

        public SFXList SFXList { get; private set; }

        public void Init()
        {
            // Not called by the constructor, so snapshots follow pause state only after Init.
            // BindTriggers receives one action moving to the DipEnvironment snapshot and one
            // returning to Default.
            _gameState.GamePaused.BindTriggers(() => ChangeSnapshot(SnapshotType.DipEnvironment), () => ChangeSnapshot(SnapshotType.Default));
        }

        private void SetupAtmosphere()
        {
            _atmosphereTrack = _factory.Spawn();
            _atmosphereTrack.outputAudioMixerGroup = _mixer.FindMatchingGroups(SFX_MIXER_NAME).FirstOrDefault();
            // The ambience source loops and is never despawned by this service.
            _atmosphereTrack.loop = true;
        }

        public AudioSource Play(AudioClip clip, bool loops = false)
        {
            var track = _factory.Spawn();
            track.clip = clip;
            // Each call spawns a separate pooled source, so overlapping calls play in parallel.
            track.outputAudioMixerGroup = _mixer.FindMatchingGroups(SFX_MIXER_NAME).FirstOrDefault();
            track.Play();
            if (!loops)
                Observable.Timer(TimeSpan.FromSeconds(clip.length)).Subscribe(_ => _factory.Despawn(track));
            return track;
        }

        public void SetAtmosphere(AudioClip clip)
        {
            // Setting the clip that is already playing does nothing, so the ambience is not
            // restarted.
            if (_atmosphereTrack.clip == clip && _atmosphereTrack.isPlaying) return;
            _atmosphereTrack.clip = clip;
            if (!_atmosphereTrack.isPlaying)
            {
                _atmosphereTrack.volume = 1f;
                _atmosphereTrack.Play();
            }
        }

        public void Stop(AudioSource source, float fadeTime)
        {
        }

        public void StopAtmosphere(float fadeTime = 0f)
        {
            // Volume is not reset to 1 after the fade; SetAtmosphere resets it when it starts the
            // ambience again.
            if (_atmosphereTrack.isPlaying)
                Observable.FromCoroutine(() => FadeOutAtmosphere(fadeTime)).Subscribe();
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Duck(float level)
        {
        }

        public void SetVolume(float percent)
        {
            _mixer.SetFloat(SFX_VOL, AudioHelper.LinearToDecibel(percent));
        }

        public void SetAndSaveVolume(float percent)
        {
            _mixer.SetFloat(SFX_VOL, AudioHelper.LinearToDecibel(percent));
            _preferencesService.SFXVol = percent;
        }

        public float CurrentVolume()
        {
            // Reads the exposed parameter in decibels and converts it back to the linear scale
            // used by SetVolume.
            _mixer.GetFloat(SFX_VOL, out float volume);
            return AudioHelper.DecibelToLinear(volume);
        }

        public void ChangeSnapshot(SnapshotType type)
        {
            switch (type)
            {
                case SnapshotType.Default:
                    // Both snapshots blend over 0.2 seconds; any other SnapshotType is ignored.
                    _snapshots.Default.TransitionTo(0.2f);
                    break;
                case SnapshotType.DipEnvironment:
                    _snapshots.DipEnvironment.TransitionTo(0.2f);
                    break;
                default:
                    break;
            }
        }

        private System.Collections.IEnumerator FadeOutAtmosphere(float fadetime)
        {
            float wait = 0f;
            while (wait < fadetime)
            {
                // Unscaled time keeps the fade running while Time.timeScale is 0, as during a
                // pause. A fadetime of 0 stops at once.
                wait += Time.unscaledDeltaTime;
                _atmosphereTrack.volume = Mathf.Lerp(1f, 0f, wait / fadetime);
                yield return null;
            }

            _atmosphereTrack.Stop();
        }
    }
}
