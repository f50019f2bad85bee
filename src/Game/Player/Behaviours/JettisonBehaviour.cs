/*
 * On each physics step, checks whether the current character's occupied hold is above its max
 * hold. If it is, it asks the jettison controller to open with the max level, then the occupied
 * level. Nothing is checked while a game is loading, while time is stopped, when there is no
 * character, or while InJettisonModal is set.
 */
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Player.Behaviours
{
    public class JettisonBehaviour : MonoBehaviour
    {
        [Inject] private IJettisonController _jettisonController;
        [Inject] private ICharacterService _characterService;
        [Inject] private global::Priderel.Core.Provider.IWellKnownQualityProvider _wellKnownQualityProvider;
        [Inject] private IGameState _gameState;

        private void FixedUpdate()
        {
            if(_gameState.LoadingGame)
                return;
            // The check repeats every FixedUpdate, so without the InJettisonModal gate
            // OpenJettison would be called on every step while the hold is over.
            if (_gameState.TimeStopped == false && _characterService.CurrentCharacter != null && _gameState.InJettisonModal == false)
            {
                // Strictly greater, so a hold that is exactly full, e.g. 10 of 10, does not open
                // the jettison.
                if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()) > _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()))
                {
                    _jettisonController.OpenJettison(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),
                        _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()),
                        null);
                }
            }

        }
    }
}
