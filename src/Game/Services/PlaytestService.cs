/*
 * Sets up an editor-only playtest so that a single scene can be run without going through normal
 * game start-up. Playtesting decides whether the session counts as a playtest and runs the shared
 * start-up steps: audio preferences first, then the UI, shop and other services.
 * InitialisePlaytesting then loads the repositories and, in the callback that Initialise receives,
 * builds a temporary character and a one-region, one-segment world. It then turns on the HUD and
 * controllers and hands the open scene into that world through PlaceDummyScene. The character, its
 * GeneratedWorld and the hub segment are the state that the callback creates and PlaceDummyScene
 * later reads.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Priderel.Data;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.UI.Controllers;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class PlaytestService : IPlaytestService
    {
        private readonly IGameState _gameState;
        private readonly IHUDController _hudController;
        private readonly IFooterController _footerController;
        private readonly ICharacterService _characterService;
        private readonly IRepositoryManager _repositoryManager;
        private readonly IDebugController _debugController;
        private readonly ILogger _logger;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IStoryletController _storyletController;
        private readonly IShopController _shopController;
        private readonly IShipyardController _shipyardController;
        private readonly ILocomotiveService _locomotiveService;
        private readonly IChartController _chartController;
        private readonly MetaNodeGraph _metaNodeGraph;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IConfiguration _configuration;
        private readonly IScoutService _scoutService;
        private readonly IEquipmentService _equipmentService;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly IPreferencesService _preferencesService;
        private readonly IAvailableDiscoveries _availableDiscoveries;
        private readonly IExoticEffectService _exoticEffectService;
        private readonly ITooltip _tooltip;
        private readonly IOnScreenMessageService _messageService;

        public PlaytestService(IGameState gameState, IHUDController hudController, IFooterController footerController,
            ICharacterService characterService, IRepositoryManager repositoryManager, IDebugController debugController,
            ILogger logger, IWellKnownQualityProvider wellKnownQualityProvider,
            IStoryletController storyletController, IShopController shopController, IShipyardController shipyardController, IEquipmentService equipmentService,
            ILocomotiveService locomotiveService, IChartController chartController, IMusicService musicService, ISFXService sfxService,
            IWorldDataRepository worldDataRepository, IPreferencesService preferencesService, MetaNodeGraph metaNodeGraph
            , IConfiguration configuration, IScoutService scoutService, ICharacterUpdateHandler characterUpdateHandler
            , IAvailableDiscoveries availableDiscoveries, IExoticEffectService exoticEffectService, ITooltip tooltip, IOnScreenMessageService messageService)
        {
            this._gameState = gameState;
            this._hudController = hudController;
            this._footerController = footerController;
            this._characterService = characterService;
            this._repositoryManager = repositoryManager;
            this._debugController = debugController;
            this._logger = logger;
            this._wellKnownQualityProvider = wellKnownQualityProvider;
            this._storyletController = storyletController;
            this._shopController = shopController;
            this._shipyardController = shipyardController;
            this._locomotiveService = locomotiveService;
            this._chartController = chartController;
            this._metaNodeGraph = metaNodeGraph;
            this._configuration = configuration;
            this._scoutService = scoutService;
            this._equipmentService =equipmentService;
            this._musicService = musicService;
            this._sfxService = sfxService;
            this._preferencesService = preferencesService;
            this._worldDataRepository = worldDataRepository;
            this._availableDiscoveries = availableDiscoveries;
            this._exoticEffectService = exoticEffectService;
            this._tooltip = tooltip;
            this._messageService = messageService;
        }

        /// <summary>
        /// Returns true only when running in the editor and no loaded scene has build index 1. When
        /// the result is false inside the editor, preferences and scripts have still been
        /// initialised, because both steps run before the scene check.
        /// </summary>
        public bool Playtesting()
        {
            // In a built player this returns at once, and neither game state nor any service is
            // touched.
            if (!Application.isEditor) return false;

            UnityEngine.Time.timeScale = 1;
            // The flag starts as true, and the scene loop below can only clear it, so it is the
            // value that gets returned.
            _gameState.PlayTestMode = true;

            UnityEngine.Time.timeScale = 1;

            // Audio preferences are applied before the scripts are initialised, so SFXService.Init
            // runs after its volume has been set.
            SetupPlayerPrefs();
            InitialiseScripts();

            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                // The first loaded scene with build index 1 clears playtest mode, and the loop
                // stops there; the scene order does not change the result.
                if (SceneManager.GetSceneAt(i).buildIndex != 1) continue;

                _gameState.PlayTestMode = false;
                break;
            }

            return _gameState.PlayTestMode;
        }

        /// <summary>
        /// Copies the stored music and SFX preferences into the audio services.
        /// </summary>
        private void SetupPlayerPrefs()
        {
            _musicService.SetVolume(_preferencesService.MusicVol);
            // The stored loop value is an int, and only exactly 1 turns looping on; for example, 0
            // or 2 leave it off.
            _musicService.ToggleLoop(_preferencesService.MusicLoop == 1);
            _sfxService.SetVolume(_preferencesService.SFXVol);
            _preferencesService.SetupPreferences();
        }

        /// <summary>
        /// Initialises the UI, controllers and gameplay services that a playtest needs before any
        /// character exists, and clears the available discoveries.
        /// </summary>
        private void InitialiseScripts()
        {
            _tooltip.Init();
            _messageService.Init();
            _storyletController.InitController();
            _shopController.InitController();
            _shipyardController.InitController();
            _availableDiscoveries.ResetDiscoveries();
            _exoticEffectService.Init();
            _scoutService.InitScoutService();
            _sfxService.Init();
        }

        /// <summary>
        /// Builds the temporary test world. The repository calls run in order, and all character
        /// and world setup waits for the callback of Initialise, so it only runs once the data has
        /// been initialised. When currentScene is null, no scene is registered and no locomotive is
        /// created.
        /// </summary>
        public void InitialisePlaytesting(SceneBehaviour currentScene)
        {
            _logger.Log("<b><color=#FFC300FF>Alert:</color> Testing scene from editor, generating temporary character.</b>");

            _repositoryManager.Extract();
            _repositoryManager.DownloadAndConvertToBinary();
            _repositoryManager.Initialise(() =>
            {
                _characterService.CreateCharacter("Test character");
                // Gives the test character two well-known qualities at fixed levels, 1 and 110, so
                // the playtest starts with them already owned.
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.KeyOfDreams(), 1);
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Sovereigns(), 110);
                // The first region the repository lists is the template for the single test
                // region.
                var firstRegion = _worldDataRepository.GetAllRegions().FirstOrDefault();
                var grandCentralStation = new Region(firstRegion,_configuration);
                var hub = new Segment(grandCentralStation, SegmentPosition.Center);
                // The segment dictionary is replaced with one that holds only the hub at Center,
                // which is the position PlaceDummyScene looks up.
                grandCentralStation.Segments = new Dictionary<SegmentPosition, Segment>();
                grandCentralStation.Segments.Add(SegmentPosition.Center, hub);

                var hubScenesData = new List<SceneLoadingModel>();
                var segmentScenes = new List<GaldelioScene>();

                segmentScenes.AddRange(hub.GetAllScenes());

                foreach (var scene in segmentScenes)
                    hubScenesData.Add(new SceneLoadingModel(scene, null, scene.Position));

                _metaNodeGraph.Setup(hubScenesData, hub, false, firstRegion);
                // The generated world has exactly one region, and its current position points at
                // that region's center segment.
                _characterService.CurrentCharacter.GeneratedWorld = new GeneratedWorld();
                _characterService.CurrentCharacter.GeneratedWorld.Regions.Add(grandCentralStation);
                _characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId = grandCentralStation.Id;
                _characterService.CurrentCharacter.GeneratedWorld.CurrentSegmentPosition = SegmentPosition.Center;

                _hudController.DisplayHUD();
                // These three controllers were already initialised in InitialiseScripts and are
                // initialised again here, now that the character exists.
                _storyletController.InitController();
                _shopController.InitController();
                _shipyardController.InitController();
                _footerController.DisplayFooter();

                if (currentScene != null)
                {
                    PlaceDummyScene(currentScene);
                    // The locomotive starts directly below the scene origin, at a distance of the
                    // scene's radius; for example, a radius of 12 gives the position (0, -12, 0).
                    _locomotiveService.CreateLocomotive(new Vector3(0, -currentScene.ScenesData.Radius), 0);
                }
                // The chart is initialised after the world and the dummy scene are in place.
                _chartController.Initialise();

                //This will reveal the segment in the map hub that corresponds to the room the user is testing out.
                //If we add multiple segments to the central station this will need to be updated to support
                // that because currently this assumes there will only be one segment in the central station.
                foreach (var segment in _characterService.CurrentCharacter.GeneratedWorld.Regions[0].Segments)
                {
                    segment.Value.Discovered = true;
                }
            });
        }

        /// <summary>
        /// Registers the scene being tested as an essential scene of the hub segment at the origin.
        /// It relies on the callback of InitialisePlaytesting having already created GeneratedWorld
        /// with a Center segment in region 0.
        /// </summary>
        private void PlaceDummyScene(SceneBehaviour scene)
        {
            var character = _characterService.CurrentCharacter;
            var hub = character.GeneratedWorld.Regions[0].Segments[SegmentPosition.Center];
            var essentialScene = hub.AddEssential(scene.ScenesData, Vector2.zero, false);
            // Links the scene data and the live scene script both ways, so each can reach the
            // other.
            essentialScene.AssignScriptInstance(scene);
            scene.SceneDataHandover(essentialScene);
        }
    }
}
