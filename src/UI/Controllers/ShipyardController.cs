/*
 * Shows a shipyard for one shop as two panels handed to the Director: a scrolling primary list of
 * ships for sale and a secondary artwork panel. Both panels are built together the first time
 * ShipPanel or ArtworkPanel is read while they are null, and building them pauses the game.
 * DisplayShipyard clears any previous panels, then reads the properties to rebuild them and adds
 * one row per ship. Closing the panel runs DisposePresenter, which clears the primary panel, drops
 * both references and unpauses.
 */
using System;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Shipyard;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class ShipyardController : Controller, IShipyardController
    {
        private readonly IShopService _shopService;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IPresenterFactory<IShipyardPresenter> _shipFactory;
        private readonly IPresenterFactory<IShipAvailabilityPresenter> _shipAvailabilityFactory;
        private readonly IPresenterFactory<IScrollPanelPresenter> _panelFactory;
        private readonly IGameState _gameState;
        private IScrollPanelPresenter _shipyardPanel;
        private IArtPanelPresenter _artPanel;

        public ShipyardController(IShopService shopService, IPresenterFactory<IArtPanelPresenter> artworkFactory,IPresenterFactory<IShipyardPresenter> shipFactory,
            IGameState gameState, IPresenterFactory<IScrollPanelPresenter> panelFactory, IPresenterFactory<IShipAvailabilityPresenter> shipAvailabilityFactory)
        {
            _shopService = shopService;
            _artworkFactory = artworkFactory;
            _shipFactory = shipFactory;
            _gameState = gameState;
            _panelFactory = panelFactory;
            _shipAvailabilityFactory = shipAvailabilityFactory;
        }

        public IScrollPanelPresenter ShipPanel
        {
            get { if (_shipyardPanel == null) { CreatePanel(); }
                return _shipyardPanel;
            }
        }

        public IArtPanelPresenter ArtworkPanel
        {
            get
            {
                if (_artPanel == null) { CreatePanel(); }
                return _artPanel;
            }
        }

        /// <summary>
        /// Builds both panels in one pass, so whichever getter runs first fills both fields.
        /// _shipyardPanel must be assigned before ShipPanel is read on the next line; otherwise the
        /// getter would still see null and call CreatePanel again without end.
        /// </summary>
        private void CreatePanel()
        {
            _shipyardPanel = _panelFactory.Create(Director.PrimaryPanel, string.Empty);
            ShipPanel.SetHasSecondary(true);
            _artPanel = _artworkFactory.Create(Director.SecondaryPanel, string.Empty);

            ShipPanel.SetToggleFunctions(Show, Hide);
            ShipPanel.OnCloseClick.Subscribe(
                    x =>
                    {
                        DisposePresenter();
                    });

            Director.SetPanels(_shipyardPanel, _artPanel, true);
            // Each rebuild pauses the game, and only DisposePresenter sets the flag back to false.
            _gameState.GamePaused.SetValueAndForceNotify(true);
        }

        /// <summary>
        /// Unlike DisposePresenter, this leaves the game paused, so DisplayShipyard can replace an
        /// open shipyard without an unpause in between.
        /// </summary>
        public void ClearPanel()
        {
            Director.ClearPanel(PanelOrder.Primary);
            _shipyardPanel = null;
            _artPanel = null;
        }

        public void DisposePresenter()
        {
            Director.ClearPanel(PanelOrder.Primary);
            _shipyardPanel = null;
            _artPanel = null;
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }

        public void InitController()
        {
            Init();
        }

        private void Init()
        {
            
        }
        
        public void DisplayShipyard(Shop shop)
        {
            ClearPanel();
            ArtworkPanel.SetImages(ImageHelper.GetIcon(string.Empty, IconSize.Ambient), ImageHelper.GetIcon(shop.Image, IconSize.Normal));
            // ArtworkPanel on the line above has already rebuilt both panels, so this ShipPanel
            // read reuses that same scroll panel.
            var shipyardPanel = _shipFactory.Create(ShipPanel.GetContent(), string.Empty);
            shipyardPanel.Initialize(shop);
            var shipsForSale = _shopService.ReturnShipsInShop(shop);

            foreach (var shipForSale in shipsForSale)
            {
                // Stats come from each ship's Quality, and each row is parented to the shipyard
                // presenter's Trans, not to the scroll content directly.
                var shipStats = _shopService.ReturnShipTradeStats(shipForSale.Quality);

                var shipAvailable = _shipAvailabilityFactory.Create(shipyardPanel.Trans, string.Empty);
                shipAvailable.Initialize(shipForSale.Quality, shipStats.Armour, shipStats.Quarters, shipStats.Hold, 0, shipForSale.Cost);
            }  
        }

        private void Show()
        {
            
        }

        private void Hide()
        {
            
        }
    }
}
