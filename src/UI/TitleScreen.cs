using System;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Priderel.Data;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI
{
    /// <summary>
    /// The title scene's script: opens the title screen when the scene starts and loads the story
    /// content before a game is begun or loaded.
    /// </summary>
    public class TitleScreen : MonoBehaviour
    {
        /// <summary>
        /// Notes shown beside the menu; hidden while another screen covers it.
        /// </summary>
        public GameObject AlphaNotesGO;

        [Inject] private ITitleScreenController _titleScreenController;
        [Inject] private ICharacterRepository _characterRepository;
        [Inject] private IRepositoryManager _repositoryManager;
        [Inject] private IGameState _gameState;
        [Inject] private ICharacterUpdateHandler _characterUpdateHandler;
        [Inject] private ICharacterService _characterService;
        [Inject] private IEquipmentService _equipmentService;

        private void Start()
        {
            // Coming back from a game leaves its flags set (and may leave it paused); fresh ones
            // keep them from firing in the next game. The update handler disposed its ticks on the
            // way out, so it is initialised again.
            if (_gameState.ReturningToTitleScreen.Value)
            {
                _gameState.InitGameStateReactiveProperties();
                _characterUpdateHandler.Initialise(_characterService, _equipmentService);
            }

            _gameState.TitleScreen = true;
            _titleScreenController.InitTitleScreen(_characterRepository.EnsurePresenceOfSnippets(), this);
        }

        /// <summary>
        /// The content is read once per session; once it is ready, actionOnLoad runs at once.
        /// </summary>
        public void LoadRepos(Action actionOnLoad)
        {
            if (_repositoryManager.Ready)
            {
                actionOnLoad();
                return;
            }

            // Packaged binary content is copied into the data directory where it is missing; the
            // JSON content at DataRootDirectoryUrl is then fetched and converted over it, then read.
            _repositoryManager.Extract();
            _repositoryManager.DownloadAndConvertToBinary();
            _repositoryManager.Initialise(actionOnLoad);
        }
    }
}
