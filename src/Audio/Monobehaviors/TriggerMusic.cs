using UnityEngine;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Zenject;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;

namespace Galdelio.Assets.Code.Galdelio.Audio.Monobehaviors
{
    [RequireComponent(typeof(Collider2D))]
    public class TriggerMusic : MonoBehaviour
    {
        [Inject]
        readonly IMusicService _musicService;

        public AudioClip Track;

        void Awake()
        {
            // Without a track the component is disabled.
            if (Track == null)
                enabled = false;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Unity sends trigger messages to disabled components too, so a disabled one (no
            // track) queues nothing.
            if (enabled && other.HasTag(TagName.Player))
            {
                // Queues the track whenever a player-tagged collider enters.
                _musicService.QueueMusic(Track, false);
            }
        }
    }
}
