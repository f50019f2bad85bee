/*
 * Plays sound effects and an atmosphere clip. Each effect's AudioSource is returned so it can
 * later be handed to Stop with a fade time. The service also pauses, resumes, ducks, sets volume
 * and switches snapshots.
 */
using Galdelio.Assets.Code.Galdelio.Audio.Enums;
using Galdelio.Assets.Code.Galdelio.Audio.ScriptableObjects;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.Interfaces
{
    public interface ISFXService
    {
        SFXList SFXList { get;}

        AudioSource Play(AudioClip clip, bool loops = false);

        void Init();

        void SetAtmosphere(AudioClip clip);

        void Stop(AudioSource source, float fadeTime);
        
        void StopAtmosphere(float fadeTime = 0);

        void Pause();
        void Resume();
        void Duck(float level);
        void SetVolume(float percent);
        void SetAndSaveVolume(float percent);
        float CurrentVolume();

        void ChangeSnapshot(SnapshotType type);
    }
}
