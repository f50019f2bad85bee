/*
 * Plays background music on one pooled AudioSource routed to the mixer's Music group, using a
 * two-slot queue. Slot 0 holds the current or next track, and slot 1 holds the one to follow.
 * Queue, interrupt, stop and resume requests start UniRx coroutines. The handle to the active
 * queue work lives in _musicQueued and is disposed before new work starts, so a waiting delay step
 * cannot also start a track. ProcessQueue plays slot 0, waits until the source stops, then
 * promotes slot 1 and reschedules itself after that track's delay. Volume is a linear percentage
 * converted to decibels on the mixer's exposed parameter.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.Audio.Pools;
using UnityEngine.Audio;
using UniRx;
using Zenject;
using Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Audio.Classes;
using Galdelio.Assets.Code.Galdelio.Audio.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using ILogger = Galdelio.Assets.Code.Galdelio.Utilities.Logging.ILogger;
using Time = UnityEngine.Time;
namespace Galdelio.Assets.Code.Galdelio.Audio.Services
{
    

    public class MusicService : IMusicService, IAffectsVolume
    {
        private static readonly string AUDIO_DIR = "Audio/";
        private static readonly string MIXER_PATH = "Mastering/Master";
        private static readonly string TRACKLIST = "MusicTracklist";
        private static readonly string MUSIC_MIXER_NAME = "Music";
        private static readonly string MUSIC_VOL = "MusicVolume";
        private static readonly int DEFAULT_PRIORITY = 8;
        private static readonly float DEFAULT_DELAY = 3f;
        private static readonly float DEFAULT_FADEOUT = 2f;

        private readonly ILogger _logger;
        private MusicSourcePool _factory;
        private AudioMixer _mixer;
        private AudioSource _musicTrack;
        /// <summary>
        /// Nothing is kept beyond these two slots.
        /// </summary>
        private AudioTrack[] _trackQueue = new AudioTrack[2];
        private MusicTracks _trackListing;
        /// <summary>
        /// Static, so the setting is shared by every instance. PlayTrack ORs it with each track's
        /// own Loops.
        /// </summary>
        private static bool LOOP_MUSIC;
        /// <summary>
        /// Handle of the running ProcessQueue or resume chain; disposing it stops that coroutine.
        /// </summary>
        private IDisposable _musicQueued;
        private IPreferencesService _preferencesService;

        public MusicService(AudioMixer mixer, MusicSourcePool factory, ILogger logger, IPreferencesService preferencesService)
        {
            // Every construction resets looping to off; the saved MusicLoop preference is not read
            // here.
            LOOP_MUSIC = false;
            _mixer = mixer;
            _factory = factory;
            _logger = logger;
            _preferencesService = preferencesService;
            Initialize();
        }

        /// <summary>
        /// Loaded from Resources on first access and cached; a failed load leaves null, so the next
        /// access tries again.
        /// </summary>
        public MusicTracks TrackListing { get { return _trackListing ?? (_trackListing = Resources.Load<MusicTracks>(AUDIO_DIR + TRACKLIST)); } }

        private void Initialize()
        {
            _musicTrack = InitAudioSource("Music Track");
        }

        private AudioSource InitAudioSource(string name)
        {
            var track = _factory.Spawn();
            // FirstOrDefault leaves the output null when no mixer group matches "Music".
            track.outputAudioMixerGroup = _mixer.FindMatchingGroups(MUSIC_MIXER_NAME).FirstOrDefault();
            // A spatialBlend of 0 makes the source 2D, so listener position does not affect the
            // music.
            track.spatialBlend = 0f;
            track.bypassEffects = true;
            track.loop = false;
            track.playOnAwake = false;
            return track;
        }

        public void QueueMusic(AudioClip clip, bool forceLoop = false)
        {
            QueueMusic(clip, DEFAULT_PRIORITY, DEFAULT_DELAY, forceLoop);
        }

        public void QueueMusic(AudioClip clip, int priority, float delay, bool forceLoop = false)
        {
            // Only slot 0 is checked for a duplicate. A new clip fills an empty slot 0 or
            // overwrites slot 1: with A playing, queuing B then C leaves C next and drops B. Slot
            // 0 keeps a finished track, so queuing while silent fills slot 1 and the restart below
            // plays slot 0 first.
            if (_trackQueue[0] != null && _trackQueue[0].Track == clip) return;
            if (_trackQueue[0] == null)
            {
                _trackQueue[0] = new AudioTrack(clip, priority, delay, forceLoop);
            }else {
                _trackQueue[1] = new AudioTrack(clip, priority, delay, forceLoop);
            }

            // Only starts the queue when nothing is playing; otherwise the running ProcessQueue
            // picks up slot 1 when the current clip ends. A step still waiting out its delay is
            // replaced, so only one ProcessQueue runs.
            if (!_musicTrack.isPlaying)
            {
                if (_musicQueued != null)
                    _musicQueued.Dispose();
                // The first track plays at once. A track's Delay is only waited when it is
                // promoted from slot 1 or placed by an interrupt.
                _musicQueued = Observable.FromCoroutine(ProcessQueue).Subscribe(_ => { });
            }
        }

        public void PlayInterrupt(AudioClip clip, bool forceLoop = true)
        {
            // The defaults loop the interrupting track and fade the current one over 2 seconds,
            // with no delay.
            PlayInterrupt(clip, DEFAULT_PRIORITY, DEFAULT_FADEOUT, 0f, forceLoop);
        }

        public void PlayInterrupt(AudioClip clip, int priority, float fadeout, float delay, bool forceLoop = false)
        {
            if (_musicQueued != null)
                _musicQueued.Dispose();
            // The fade and then InterruptQueue run as one chain that is not stored. Only the
            // ProcessQueue started by InterruptQueue lands in _musicQueued, so the fade and delay
            // cannot be cancelled through it.
            Observable.FromCoroutine(() => FadeOutMusic(fadeout))
                .SelectMany( _ => Observable.FromCoroutine(() => InterruptQueue(new AudioTrack(clip, priority, delay, forceLoop))))
                .Subscribe();
        }

        public void StopMusic(float fadeTime = 0f)
        {
            if (_musicQueued != null)
                _musicQueued.Dispose();
            // The queue slots are left untouched, so PlayQueued or a later QueueMusic starts again
            // from slot 0.
            Observable.FromCoroutine(() => FadeOutMusic(fadeTime)).Subscribe();
        }

        public void StopInterruptAndResume()
        {
            if (_musicQueued != null)
                _musicQueued.Dispose();
            // Fades out the interrupt, moves slot 1 back to slot 0 and plays it through PlayTrack.
            // No playback position was saved, and an empty slot 1 leaves the queue silent.
            _musicQueued = Observable.FromCoroutine(() => FadeOutAndMoveDownQueue(DEFAULT_FADEOUT))
                 .SelectMany(_ => Observable.FromCoroutine(ProcessQueue))
                 .Subscribe();
        }

        public void PlayQueued()
        {
            // Does nothing while music is playing, so it never restarts the current track.
            if (_musicTrack.isPlaying) return;
            if (_musicQueued != null)
                _musicQueued.Dispose();
            _musicQueued = Observable.FromCoroutine(ProcessQueue).Subscribe(_ => { });
        }

        private IEnumerator InterruptQueue(AudioTrack track)
        {
            // The current track moves to slot 1 so StopInterruptAndResume can return to it; any
            // track already waiting there is dropped.
            _trackQueue[1] = _trackQueue[0];
            _trackQueue[0] = track;
            yield return Yielders.Get(_trackQueue[0].Delay);
            _musicQueued = Observable.FromCoroutine(ProcessQueue).Subscribe(_ => { });
        }

        private IEnumerator ProcessQueue()
        {
            if (_trackQueue[0] == null) yield break;
            PlayTrack(_trackQueue[0]);

            // Polls once per frame. A looping source keeps playing, so the queue only advances
            // after it is stopped.
            while (_musicTrack.isPlaying)
            {
                yield return null;
            }

            
                // With slot 1 empty, slot 0 keeps the finished track and the coroutine ends.
                // Otherwise the next track waits its Delay, then a new ProcessQueue is stored in
                // _musicQueued.
                if (_trackQueue[1] != null)
                {
                    _trackQueue[0] = _trackQueue[1];
                    _trackQueue[1] = null;
                if (_trackQueue[0] != null)
                {
                    yield return Yielders.Get(_trackQueue[0].Delay);
                    _musicQueued = Observable.FromCoroutine(ProcessQueue).Subscribe(_ => { });
                }
                }
        }

        private void PlayTrack(AudioTrack track)
        {
            // Volume is reset because both fades leave the source at 0.
            _musicTrack.volume = 1f;
            _musicTrack.clip = track.Track;
            _musicTrack.priority = track.Priority;
            _musicTrack.loop = track.Loops || LOOP_MUSIC;
            _musicTrack.volume = 1f;
            _musicTrack.Play();
        }

        private IEnumerator FadeOutMusic(float fadetime)
        {
            var wait = 0f;
            // Advances by Time.fixedDeltaTime per rendered frame, so the fade lasts fadetime /
            // fixedDeltaTime frames: 2 s at the 0.02 default takes 100 frames. A fadetime of 0
            // skips the loop and stops at once.
            while (wait < fadetime)
            {
                wait += Time.fixedDeltaTime;
                _musicTrack.volume = Mathf.Lerp(1f, 0f, wait / fadetime);
                yield return null;
            }

            _musicTrack.Stop();
        }

        private IEnumerator FadeOutAndMoveDownQueue(float fadetime)
        {
            var wait = 0f;
            while (wait < fadetime)
            {
                wait += Time.fixedDeltaTime;
                _musicTrack.volume = Mathf.Lerp(1f, 0f, wait / fadetime);
                yield return null;
            }

            _musicTrack.Stop();
            _trackQueue[0] = _trackQueue[1];
            _trackQueue[1] = null;
        }

        public void SetVolume(float percent)
        {
            // Changes the mixer only; SetAndSaveVolume also stores the linear percent in
            // preferences.
            _mixer.SetFloat(MUSIC_VOL, AudioHelper.LinearToDecibel(percent));
        }

        public void SetAndSaveVolume(float percent)
        {
            _mixer.SetFloat(MUSIC_VOL, AudioHelper.LinearToDecibel(percent));
            _preferencesService.MusicVol = percent;
        }

        public float CurrentVolume()
        {
            // Reads the exposed parameter in decibels and converts it back to the linear scale
            // used by SetVolume.
            _mixer.GetFloat(MUSIC_VOL, out float volume);
            return AudioHelper.DecibelToLinear(volume);
        }

        public void ToggleLoop(bool shouldLoop)
        {
            // Takes effect at the next PlayTrack; the loop flag of the source already playing is
            // unchanged. It is stored as 1 or 0.
            LOOP_MUSIC = shouldLoop;
            _preferencesService.MusicLoop = Convert.ToInt32(shouldLoop);
        }
    }
}
