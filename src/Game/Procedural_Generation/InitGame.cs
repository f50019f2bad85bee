/*
 * Drives game startup once the scene loads. It makes sure a current character exists, initialises
 * the world manager, shows the HUD and initialises the injected UI controllers and services. It
 * then either places the player out in the world or marks them as docked, depending on the saved
 * port id. Collaborators arrive through Zenject [Inject] fields, so the class only works as a
 * component in a context that performs that injection. Control runs Start, CheckForCharacter,
 * ContinueStartup and ExecuteOnLoad in that order, and ends by unloading the title scene and
 * making the "Init Game" scene active.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Controllers;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Utilities.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Logger =  Galdelio.Utilities.Logger.Logger;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation
{
    /// <summary>
    /// Responsible for managing world generation and instantiating new world objects.
    /// </summary>
    public class InitGame : MonoBehaviour
    {
        private readonly IFileHelper _fileHelper;
        
        [Inject] public IWorldGenerator WorldGenerator;

        [Inject] private ILocomotiveService     _locomotiveService;
        [Inject] private IWorldManager _worldManager;
        [Inject] private IDebugController       _debugController;
        [Inject] private IWorldDataRepository   _worldDataRepository;
        [Inject] private ICharacterService      _characterService;
        [Inject] private ICharacterRepository   _characterRepository;
        [Inject] private IConfiguration         _config;
        [Inject] private ISettingRepository     _settingRepository;
        [Inject] private IAreaRepository        _areaRepository;
        [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;
        [Inject] private IPersonaRepository _personaRepository;
        [Inject] private IQualityRepository _qualityRepository;
        [Inject] private IHUDController _hudController;
        [Inject] private IStoryletController _storyletController;
        [Inject] private IShopController _shopController;
        [Inject] private IShipyardController _shipyardController;
        [Inject] private IFooterController _footerController;
        [Inject] private IChartController _chartController;
        [Inject] private IAvailableDiscoveries _availableDiscoveries;
        [Inject] private IScoutService _scoutService;
        [Inject] private IInteractionPrompt _interactionPrompt;
        [Inject] private IExoticEffectService _exoticEffectService;
        [Inject] private ITooltip _tooltip;
        [Inject] private IOnScreenMessageService _messageService;
        [Inject] private IGameState _gameState;
        [Inject] private ISFXService _sfxService;
        
        [Space(10)]
        public string TestCharacterName = "Testing Character";
        public int TestCharacterPersonaID = 8596;
        
        [HideInInspector] public System.Collections.Generic.Dictionary<string, System.IO.BinaryReader> LoadedRepos = new System.Collections.Generic.Dictionary<string, System.IO.BinaryReader>();

        private void Start()
        {
            CheckForCharacter();
        }

        /// <summary>
        /// Startup continues only when a character is already loaded, or when running in the
        /// editor, where a temporary save is created first; in a built player with no current
        /// character none of the later steps run, so the world, HUD and controllers stay
        /// uninitialised.
        /// </summary>
        private void CheckForCharacter()
        {
            if(_characterService.CurrentCharacter != null) { ContinueStartup();return; }

            if (Application.isEditor)
            {
                _characterService.CreateNewSave("Temporary Character");
                ContinueStartup();
            }
        }

        private void ContinueStartup()
        {
            // The world manager is initialised before ExecuteOnLoad, which then reads the
            // character's generated world and sets up the HUD and controllers.
            _worldManager.Initialise();
            ExecuteOnLoad();
        }

        /// <summary>
        /// Public entry point that expects CharacterService.CurrentCharacter to be non-null,
        /// because it reads GeneratedWorld.CurrentPortId from it; a null or empty port id is
        /// treated as the player being undocked.
        /// </summary>
        public void ExecuteOnLoad()
        {
            //Enable HUD
            _hudController.DisplayHUD();
            
            //Initialise controllers and MonoBehaviours
            InitialiseScripts();

            // if we're not in a port ...
            if (string.IsNullOrEmpty(_characterService.CurrentCharacter.GeneratedWorld.CurrentPortId))
            {
                // define player as NOT in port ...
                _gameState.IsDocked = false;
                // set player start location to the config player start location ...
                _locomotiveService.CreateLocomotive(_config.PlayerStartLocation, 0);
                    
                // The chart, the starting-event check and the footer are set up only on the
                // undocked path, after the locomotive has been created at the configured start
                // location.
                _chartController.Initialise();

                _storyletController.CheckForStartingEvent();

                _footerController.DisplayFooter();
            }
            else //if we are in a port
            {
                _gameState.IsDocked = true;
                
                // When docked, no locomotive, chart or footer is set up here; the character is
                // only flagged as awaiting placement.
                _characterService.CurrentCharacter.PlayerAwaitingPlacement = true;
            }
            
            
            //Unload Menu Scene
            var titleScene = SceneManager.GetSceneByName("Title Screen");
            // The title scene is unloaded only when both its name and path are non-null, while the
            // Init Game scene below is made active either way.
            if (titleScene.name != null)
            {
                if (titleScene.path != null)
                {
                    SceneManager.UnloadSceneAsync(titleScene);
                }
            }
            
            //Set Active Scene
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Init Game"));
        }

        /// <summary>
        /// Calls Init on each listed service and controller in a fixed order and resets the
        /// available discoveries, all before ExecuteOnLoad branches on the docked state.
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
              
        public void DestroyWorld()
        {
        }

        
    }

}
