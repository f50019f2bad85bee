/*
 * Zenject memory pool of AudioSource components for music, using the base pool's default spawn and
 * despawn handling.
 */
using Zenject;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.Pools
{
    public class MusicSourcePool : MonoMemoryPool<AudioSource>
    {
    }
}
