/*
 * Builds the port index screen: a titled list of buttons for the port's areas, its non-shipyard
 * shops and at most one shipyard, each wired to open its area, shop or shipyard. DisplayIndex
 * creates the presenter and fills _buttons, which the later callbacks share. It then subscribes to
 * the storylet-lock flag, to quality changes and to the return-to-title signal. Those callbacks
 * enable, disable or hide buttons. DisposePresenter or DisposeForTitleScreen must run before
 * DisplayIndex is called again, because each call overwrites the presenter and the subscription
 * handle.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Subcutaneous;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Enums;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class IndexController : Controller, IIndexController
    {
        private readonly ILogger _logger;
        private readonly IPresenterFactory<IIndexPresenter> _indexPresenterFactory;
        private readonly ICharacterService _characterService;
        private readonly ISettingRepository _settingRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IGameState _gameState;
        private readonly IStoryletController _storyletController;
        private readonly IStoryletService _storyletService;
        private readonly IShopService _shopService;
        private readonly IShopController _shopController;
        private readonly IWellKnownSpriteProvider _spriteProvider;
        private readonly IShipyardController _shipyardController;
        private readonly ICharacterObservable _characterObservable;
        
        /// <summary>
        /// Holds the quality-change subscription made in DisplayIndex; both dispose methods release
        /// it.
        /// </summary>
        private System.IDisposable _disposable;

        private IIndexPresenter _indexPresenter;
        /// <summary>
        /// Every button added by DisplayAreas and DisplayShops, in creation order; the enable,
        /// disable and visibility updates walk this list.
        /// </summary>
        private List<IIndexItemPresenter> _buttons;

        public IndexController(ILogger logger, 
            IPresenterFactory<IIndexPresenter> indexPresenterFactory,
            ICharacterService characterService,
            ISettingRepository settingRepository,
            IAreaRepository areaRepository,
            IGameState gameState,
            IStoryletController storyletController,
            IStoryletService storyletService,
            IShopService shopService,
            IShopController shopController,
            IWellKnownSpriteProvider spriteProvider,
            ICharacterObservable characterObservable,
            IShipyardController shipyardController)
        {
            _indexPresenterFactory = indexPresenterFactory;
            _logger = logger;
            _characterService = characterService;
            _areaRepository = areaRepository;
            _gameState = gameState;
            _settingRepository = settingRepository;
            _storyletController = storyletController;
            _storyletService = storyletService;
            _shopService = shopService;
            _shopController = shopController;
            _spriteProvider = spriteProvider;
            _characterObservable = characterObservable;
            _shipyardController = shipyardController;
        }

        /// <summary>
        /// Areas are added before shops, so area buttons are created first, and the shipyard button
        /// is always created after every shop button.
        /// </summary>
        public void DisplayIndex(string portName, int settingId, List<int> areaIds)
        {
            _indexPresenter = _indexPresenterFactory.Create(Director.PortIndex);
            _indexPresenter.SetTitle(portName);
            _buttons = new List<IIndexItemPresenter>();

            DisplayAreas(areaIds);

            DisplayShops(settingId);

            // The two callbacks disable and re-enable every index button, and UpdateButtons
            // ignores them unless the ship is docked; they are bound only after both Display calls
            // so that _buttons is complete.
            _gameState.CannotChangeStorylet.BindTriggers(() => UpdateButtons(false), () => UpdateButtons(true));
            _disposable = _characterObservable.WhenQualityLevelChange.Subscribe(UpdateIndexButtonVisibility);
            // The storylet notification stays hidden while the index is open; DisposePresenter
            // shows it again.
            _storyletController.StoryletNotification.Hide();
            _shopController.InitController();
            _shipyardController.InitController();

            // Covers the case where storylet changes are already locked when the index opens, so
            // the buttons start disabled.
            if (_gameState.CannotChangeStorylet.Value)
            {
                _buttons.ForEach(x => x.ButtonEnabled = false);
            }

            _gameState.ReturningToTitleScreen.BindSingleTrigger(DisposeForTitleScreen);
        }

        private void UpdateButtons(bool enabled)
        {
            if (!_gameState.IsDocked)
            {
                return;
            }

            foreach (var button in _buttons)
            {
                button.ButtonEnabled = enabled;
            }
            
        }

        /// <summary>
        /// The argument is passed through but not read; both updates re-evaluate against the
        /// current character, so any quality change recomputes every shop and shipyard button.
        /// </summary>
        public void UpdateIndexButtonVisibility(CharacterQPossession characterQPossession)
        {
            UpdateShopVisibility(characterQPossession);
            UpdateShipyardVisibility(characterQPossession);
        }

        public void UpdateShopVisibility(CharacterQPossession characterQPossession)
        {

            foreach (var button in _buttons)
            {
                // Order holds the PortIndexItemType value passed to AddItem, which is how shop
                // buttons are told apart from area and shipyard buttons.
                if (button.Order == (int)PortIndexItemType.Shop)
                {
                    // A shop button is hidden whenever the current character does not meet the
                    // shop's required qualities; area buttons are never touched here.
                    button.Hidden = !button.Shop.QualitiesRequired.OpenFor(_characterService.CurrentCharacter);
                }
            }
        }

        public void UpdateShipyardVisibility(CharacterQPossession characterQPossession)
        {

            foreach (var button in _buttons)
            {
                if (button.Order == (int)PortIndexItemType.Shipyard)
                {
                    // The shipyard button keeps its Shop in the same Shop property as shop
                    // buttons, so the same qualities check applies.
                    button.Hidden = !button.Shop.QualitiesRequired.OpenFor(_characterService.CurrentCharacter);
                }
            }
        }

        private void DisplayShops(int settingId)
        {
            // Shops are ordered by Ordering, so the buttons appear in that order and the first
            // shipyard in that order is the one kept.
            var shops = _shopService.GetShopsGivenSetting(settingId).OrderBy(x => x.Ordering);
            global::Priderel.Core.Shop shipYard = null;

            foreach (var shop in shops)
            {
                if (!_shopService.IsShopAShipyard(shop))
                {
                    // The last argument sets the initial hidden state from the shop's quality
                    // requirements, so the button is correct before any quality-change event
                    // arrives.
                    var button = _indexPresenter.AddItem((int)PortIndexItemType.Shop, shop.Name, () => _shopController.DisplayShop(shop), !shop.QualitiesRequired.OpenFor(_characterService.CurrentCharacter));
                    button.Shop = shop;
                    button.ButtonIcon = _spriteProvider.Sovereigns;
                    _buttons.Add(button);
                }
                else if (shipYard == null)
                {
                    shipYard = shop;
                }
            }

            if (shipYard == null)
            {
                return;
            }

            var btn = _indexPresenter.AddItem((int)PortIndexItemType.Shipyard, shipYard.Name, () => _shipyardController.DisplayShipyard(shipYard), !shipYard.QualitiesRequired.OpenFor(_characterService.CurrentCharacter));
            btn.Shop = shipYard;
            btn.ButtonIcon = _spriteProvider.Sovereigns;
            _buttons.Add(btn);
        }

        private void DisplayAreas(List<int> areaIds)
        {
            var areas = RetrieveAreas(areaIds);
            
            foreach (var area in areas)
            {
                // Area buttons are never created hidden, and the visibility updates skip them.
                _buttons.Add(_indexPresenter.AddItem((int)PortIndexItemType.Area, area.Name, () => MoveToArea(area), false));
            }
        }

        /// <summary>
        /// Leaves any open storylet first and moves only when the target differs from the current
        /// area, then refreshes the storylet list; clicking the current area's button therefore
        /// just refreshes it.
        /// </summary>
        private void MoveToArea(global::Priderel.Core.Area area)
        {
            if (_characterService.CurrentCharacter.AtEvent != null)
            {
                _storyletService.GoBackFromStorylet();
            }

            if (_characterService.CurrentCharacter.CurrentArea != area)
            {
                _characterService.CurrentCharacter.MoveToArea(area);
            }

            _storyletController.AvailableStorylets();
        }

        public void DisposePresenter()
        {
            _buttons = new List<IIndexItemPresenter>();
            _disposable.Dispose();
            _indexPresenter.Dispose();
            _storyletController.StoryletNotification.Show();
        }

        public void DisposeForTitleScreen()
        {
            // The presenter is disposed only while docked; the buttons and the subscription are
            // released in either case.
            _buttons = new List<IIndexItemPresenter>();
            _disposable.Dispose();
            if (_gameState.IsDocked)
            {
                _indexPresenter.Dispose();
            }
        }

        private List<global::Priderel.Core.Area> RetrieveAreas(List<int> areas)
        {
            // Keeps the order of areaIds, so a repeated id produces a repeated area and a second
            // button.
            return areas.Select(id => _areaRepository.Get(id)).ToList();
        }

    }
}
