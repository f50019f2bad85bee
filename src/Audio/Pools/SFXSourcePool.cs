/*
 * Zenject pool of sound-effect AudioSources. A despawned source is stopped and its GameObject
 * deactivated, so it stays silent while idle.
 */
using Zenject;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.Pools
{
    public class SFXSourcePool : MonoMemoryPool<AudioSource>
    {
        protected override void OnDespawned(AudioSource item)
        {
            item.Stop();
            item.gameObject.SetActive(false);
        }

        protected override void Reinitialize(AudioSource item)
        {
        }
    }
}
