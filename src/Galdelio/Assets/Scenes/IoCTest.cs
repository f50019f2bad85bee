/*
 * A Unity component whose fields are filled by Zenject injection; on Awake it asks the spawn
 * service for the spawn group of a newly constructed scene behaviour and writes that group's name
 * to the Unity console.
 */
using Priderel.Core.DataInterfaces;
using Galdelio.Assets.Code.Priderel.Data;
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Scenes
{
    public class IoCTest : MonoBehaviour
    {
        [Zenject.Inject] private IRepositoryManager _repositoryManager;
        [Zenject.Inject] private IQualityRepository _qualityRepository;
        [Zenject.Inject] private ICharacterService _characterService;
        [Zenject.Inject] private IHUDController _hudController;
        [Zenject.Inject] private IPlayerInput _playerInput;
        [Zenject.Inject] private Galdelio.Assets.Code.Galdelio.Utilities.Logging.ILogger _logger;
        [Zenject.Inject] private ISpawnService _spawnService;

        private void Awake()
        {
            // The scene behaviour is created here with its constructor rather than found in the
            // scene, so the lookup runs against a fresh instance in its default state.
            var group = _spawnService.GetSpawnGroup(new Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts.SceneBehaviour());
            Debug.Log(group.Name);
        }

        void Update()
        {
        }
    }
}
