/*
 * Holds inspector references to the animation and audio managers, plus a Transform that is looked
 * up once and then cached.
 */
using Galdelio.Assets.Code.Galdelio.Art.Managers;
using Galdelio.Assets.Code.Galdelio.Audio.Managers;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Player
{
    public class LocomotiveProperties : MonoBehaviour
    {
        // External References
        [Header("External Refs")]
        public PlayerAnimationManager PlayerAnimationManager;
        public ActorAudioManager ActorAudioManager;

        private Transform _trans;
        /// <summary>
        /// Fetched with GetComponent on first access and then served from _trans.
        /// </summary>
        public Transform Trans => _trans ?? (_trans = GetComponent<Transform>());

    }
}
