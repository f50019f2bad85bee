/*
 * Controls music playback. Clips can be queued, optionally with a priority and a delay, or played
 * as an interrupt and later stopped so playback resumes. Music can be stopped with an optional
 * fade, and volume can be read or set. The track listing is exposed as MusicTracks.
 */
using Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.Interfaces
{
    public interface IMusicService
    {
        MusicTracks TrackListing { get; }

        void QueueMusic(AudioClip clip, bool forceLoop = false);

        void QueueMusic(AudioClip clip, int priority, float delay, bool forceLoop = false);
        
        /// <summary>
        /// This overload defaults forceLoop to true, while the longer one defaults it to false.
        /// Defaults bind at the call site, so switching overloads changes looping unless it is
        /// passed.
        /// </summary>
        void PlayInterrupt(AudioClip clip, bool forceLoop = true);

        void PlayInterrupt(AudioClip clip, int priority, float fadeout, float delay, bool forceLoop = false);

        void PlayQueued();

        void StopInterruptAndResume();

        void StopMusic(float fadeTime = 0);

        void SetVolume(float percent);
        void SetAndSaveVolume(float percent);
        float CurrentVolume();
        void ToggleLoop(bool shouldLoop);
    }
}
