/*
 * Shows short on-screen messages at the player ship, taking message objects from a pool and
 * playing the log sound with each one. Unless suppressed, the text is combined with the
 * character's current Date quality level through MessageHelper. Init must be called so that
 * returning to the title screen despawns every live message.
 */
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.BehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.MemoryPools;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class OnScreenMessageService : IOnScreenMessageService
    {
        private readonly ILocomotiveService _locomotiveService;
        private readonly ICharacterService _characterService;
        private readonly TransientMessagePool _messagePool;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IGameState _gameState;
        private readonly ISFXService _sfxService;
        
        public OnScreenMessageService(ILocomotiveService locomotiveService, ICharacterService characterService, 
            TransientMessagePool messagePool, IWellKnownQualityProvider wellKnownQualityProvider,
            IGameState gameState, ISFXService sfxService)
        {
            _locomotiveService = locomotiveService;
            _characterService = characterService;
            _messagePool = messagePool;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
            _sfxService = sfxService;
        }

        /// <summary>
        /// Binds to the ReturningToTitleScreen instance that exists now. If GameState later
        /// replaces its properties, this binding stays on the old one.
        /// </summary>
        public void Init()
        {
            _gameState.ReturningToTitleScreen.BindSingleTrigger(()=>DespawnAll());
        }
        
        
        private void DespawnAll()
        {
            _messagePool.DespawnAll();
        }

        /// <summary>
        /// Needs a created player for the anchor transform. It also needs a current character for
        /// the date unless supressDate is true, in which case the character is not read.
        /// </summary>
        public void Display(string message, bool supressDate = false)
        {
            var msg = _messagePool.Spawn();
            msg.Init(_locomotiveService.PlayerTransform, supressDate ? 
                message : MessageHelper.WithDate(message, _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Date())));
            _sfxService.Play(_sfxService.SFXList.LogMessage);
        }

        private static Vector2 MESSAGE_OFFSET = new Vector2(200f, 200f);

    }
}
