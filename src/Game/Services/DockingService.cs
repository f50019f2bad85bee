/*
 * Moves the current character between a port and open space and keeps the shared game state in
 * step. DockPlayer marks the game as docked, records the port on the generated world, switches the
 * character's setting, resets hunger, saves, then fills the index and places the character in the
 * port's first area before resuming queued music and checking storylets. UndockPlayer clears the
 * docked flag, saves, disposes the index, storylet and shop presenters, and puts the character
 * into the configured high wilderness area and setting. Other services read the docked flag, so
 * EquipmentService refuses equipment changes while IsDocked is false.
 */
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.UI;
using Galdelio.Assets.Code.Galdelio.UI.Controllers;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Game.Data;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class DockingService : IDockingService
    {
        private readonly ICharacterService _characterService;
        private readonly IIndexController _indexController;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IAreaRepository _areaRepository;
        private readonly IStoryletController _storyletController;
        private readonly IShopController _shopController;
        private readonly IMusicService _musicService;
        private readonly IConfiguration _configuration;
        private readonly IGameState _gameState;
        private readonly ISettingRepository _settingRepository;

        public DockingService(ICharacterService characterService, IIndexController indexController, IWellKnownQualityProvider wellKnownQualityProvider,
            IAreaRepository areaRepository, IStoryletController storyletController, IShopController shopController, IMusicService musicService, IConfiguration configuration,
            IGameState gameState, ISettingRepository settingRepository)
        {
            _characterService = characterService;
            _indexController = indexController;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _areaRepository = areaRepository;
            _storyletController = storyletController;
            _shopController = shopController;
            _musicService = musicService;
            _configuration = configuration;
            _gameState = gameState;
            _settingRepository = settingRepository;
        }

        /// <summary>
        /// Order matters here. The setting and hunger are changed before the save, so the saved
        /// character already holds them. A major dock also clears Terror and passes true to Save,
        /// while a minor dock passes false. The area move happens after the index is displayed, and
        /// StoryletCheck runs last, once the character stands in the new area.
        /// </summary>
        public void DockPlayer(PortBehaviour dock, bool major)
        {
            _gameState.IsDocked = true;
            _gameState.IsMajorDock = major;
            // CurrentPortId and LocationName record which port the character is at; UndockPlayer
            // does not clear them.
            _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId = dock.InstanceId;
            _characterService.CurrentCharacter.GeneratedWorld.LocationName = dock.LandmarkName;

            MoveToDockSetting(dock.SettingId);
            SetHunger();

            if (major)
            {
                ReduceTerror();
                _characterService.Save(true);
            }
            else
            {
                _characterService.Save(false);
            }
            
            //The index from the dock contains a sorting order for all areas onboard the station, so we pass all the
            //areas, sorted in order, to populate the index
            _indexController.DisplayIndex(dock.LandmarkName, dock.SettingId, dock.ListofAreas);

            // Takes the first id of dock.ListofAreas, so the dock must list at least one area;
            // First() throws on an empty list.
            MoveToDefaultArea(dock.ListofAreas);

            _musicService.PlayQueued();
            _storyletController.StoryletCheck();
        }

        /// <summary>
        /// major goes straight to Save, the same flag DockPlayer uses to tell major from minor
        /// docks.
        /// </summary>
        public void UndockPlayer(bool major)
        {
            _gameState.IsDocked = false;
            _characterService.Save(major);
            
            // Presenters are disposed before the move, so the port's index, storylet and shop
            // views are torn down before the character is placed in the wilderness area and
            // setting taken from configuration.
            StubMoveToUndockArea();

            _musicService.PlayQueued();
            _storyletController.UpdateStoryletNotifierNumber();
        }

        /// <summary>
        /// Only sets HavePortToWarpTo; nothing in this service clears it.
        /// </summary>
        public void SetPortAvailableForWarp()
        {
            _gameState.HavePortToWarpTo = true;
        }
        
        private void MoveToDefaultArea(System.Collections.Generic.List<int> areaIds)
        {
            _characterService.CurrentCharacter.MoveToArea(_areaRepository.Get(areaIds.First()));
        }
        
        private void MoveToDockSetting(int settingId)
        {
            _characterService.CurrentCharacter.Setting = _settingRepository.Get(settingId);
        }

        private void StubMoveToUndockArea()
        {
            _indexController.DisposePresenter();
            _storyletController.DisposePresenter();
            _shopController.DisposePresenter();

            _characterService.CurrentCharacter.MoveToArea(_areaRepository.Get(_configuration.HighWildernessAreaId));
            _characterService.CurrentCharacter.Setting = _settingRepository.Get(_configuration.HighWildernessSettingId);
        }

        private void ReduceTerror()
        {
            // Sets Terror to level 0 outright rather than lowering it by an amount; only a major
            // dock calls this.
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Terror(), 0);
        }

        /// <summary>
        /// Hunger is reset to 0 on every dock. HungerPangs is then set to 30 only if its effective
        /// level is above 0, so pangs at 5 become 30 and pangs at 0 stay 0.
        /// </summary>
        private void SetHunger()
        {
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hunger(), 0);

            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.HungerPangs()) <= 0)
                return;

            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.HungerPangs(),
                30);

        }
    }
}
