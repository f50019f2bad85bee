/*
 * Runs a two-tab shop screen with buy and sell rows, built from a shop's availabilities, and keeps
 * each row's quantities and button state in step with the current character. Panels are built
 * lazily in CreatePanel, which pauses the game and wires close and title-screen handlers to
 * DisposePresenter. DisplayShop fills _shopItemCollections with one row per priced direction, and
 * every later handler finds its rows through that list. Quantity steps, purchases, sales and tab
 * switches go back to the shop service for validity checks. Buy rows for the crew quality get a
 * further cap from the character's quarters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Shops;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class ShopController : Controller, IShopController
    {
        private readonly IShopService _shopService;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IPresenterFactory<IShopPresenter> _shopFactory;
        private readonly IPresenterFactory<IAvailabilityPresenter> _availabilityFactory;
        private readonly ICharacterService _characterService;
        private readonly ICharacterObservable _characterObservable;
        private readonly IGameState _gameState;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private IShopPresenter _shopPanel;
        private IArtPanelPresenter _artPanel;
        private IMenuButtonPresenter _footerButton;

        /// <summary>
        /// Holds every row built by DisplayShop. An availability with both a Cost and a SellPrice
        /// appears twice, once with IsBuy true and once false, sharing the same Availability
        /// object. The list is replaced, not cleared, on Init, ClearPanel and DisposePresenter.
        /// </summary>
        private List<ShopItem> _shopItemCollections = new List<ShopItem>();

        public ShopController(IShopService shopService, IPresenterFactory<IArtPanelPresenter> artworkFactory,
            IPresenterFactory<IShopPresenter> shopFactory, IPresenterFactory<IAvailabilityPresenter> availabilityFactory, 
            IGameState gameState, ICharacterService characterService, ICharacterObservable characterObservable, IWellKnownQualityProvider wellKnownQualityProvider)
        {
            _shopService = shopService;
            _artworkFactory = artworkFactory;
            _shopFactory = shopFactory;
            _availabilityFactory = availabilityFactory;
            _gameState = gameState;
            _characterService = characterService;
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
        }


        public IShopPresenter ShopPanel
        {
            get { if (_shopPanel == null) { CreatePanel(); }
                return _shopPanel; }
        }

        public IArtPanelPresenter ArtworkPanel
        {
            get { if (_artPanel == null) { CreatePanel(); }
                return _artPanel; }
        }

        public void InitController()
        {
            Init();
        }

        private void Init()
        {
            _shopItemCollections = new List<ShopItem>();
        }

        /// <summary>
        /// _shopPanel is assigned before the ShopPanel getter is read below; reading it earlier
        /// would find null and recurse into CreatePanel without end.
        /// </summary>
        private void CreatePanel()
        {
           _shopPanel = _shopFactory.Create(Director.PrimaryPanel, string.Empty);
            _artPanel = _artworkFactory.Create(Director.SecondaryPanel, string.Empty);

            ShopPanel.SetToggleFunctions(Show, Hide);
            ShopPanel.OnCloseClick.Subscribe(
                    x =>
                    {
                        DisposePresenter();
                    });

            Director.SetPanels(_shopPanel, _artPanel, true);
            // Pausing happens on every build, so DisplayShop's ClearPanel and rebuild leave the
            // game paused. Only DisposePresenter unpauses.
            _gameState.GamePaused.SetValueAndForceNotify(true);

            // DisposePresenter is also bound to ReturningToTitleScreen through BindSingleTrigger,
            // so that signal tears the shop down by the same path as the close button.
            _gameState.ReturningToTitleScreen.BindSingleTrigger(DisposePresenter, true);
        }

        /// <summary>
        /// Same reset as DisposePresenter but without unpausing. The next ShopPanel or ArtworkPanel
        /// read builds fresh panels.
        /// </summary>
        public void ClearPanel()
        {
            _shopItemCollections = new List<ShopItem>(); 
            Director.ClearPanel(PanelOrder.Primary);
            _shopPanel = null;
            _artPanel = null;
        }

        public void DisposePresenter()
        {
            _shopItemCollections = new List<ShopItem>();
            Director.ClearPanel(PanelOrder.Primary);
            _shopPanel = null;
            _artPanel = null;
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }

        public void DisplayShop(Shop shop)
        {
            ClearPanel();

            // Reading ShopPanel here rebuilds both panels after the ClearPanel above. The two
            // callbacks switch between the buy and sell tabs.
            ShopPanel.Initialize(shop, () => { ShopPanelClicked(true);}, () => { ShopPanelClicked(false);});

            // Buy rows are added before sell rows. PurchaseItem's unfiltered FirstOrDefault
            // therefore finds the buy row first for an availability that has both.
            foreach (var availability in shop.Availabilities.Where(x => x.Cost > 0))
            {
                var curAvailability = availability;
                int ownedQuantity = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.Quality);
                int purchaseQuantity = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.PurchaseQuality);
                var availabilityPresenter = _availabilityFactory.Create(ShopPanel.AvailabilitiesContainer, string.Empty);

                availabilityPresenter.Initialize(availability, true,
                    () => { PurchaseItem(curAvailability); },
                    () => { IncreaseItem(curAvailability, true); },
                    () => { DecreaseItem(curAvailability, true); },
                    ownedQuantity, purchaseQuantity, false);
                
                // Any change in the owned level of this quality refreshes every row of that
                // quality. AddTo ties the subscription to the row's Trans, so under UniRx it is
                // disposed when that object is destroyed.
                _characterObservable.ObserveQualityChange(availability.Quality,
                    x =>
                    {
                        UpdateQuantityPlayerOwns(curAvailability.Quality, x.EffectiveLevel, true);
                    }).AddTo(availabilityPresenter.Trans);
                
                _shopItemCollections.Add(new ShopItem(){Availability = availability, Presenter = availabilityPresenter, IsBuy = true});
            }

            // Sell rows mirror the buy loop but are gated on SellPrice and carry IsBuy false.
            // Their callbacks go to SellItem and to stepping in the sell direction.
            foreach (var availability in shop.Availabilities.Where(x => x.SellPrice > 0))
            {
                var curAvailability = availability;
                int ownedQuantity = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.Quality);
                int purchaseQuantity = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.PurchaseQuality);
                var availabilityPresenter = _availabilityFactory.Create(ShopPanel.AvailabilitiesContainer, string.Empty);
                
                availabilityPresenter.Initialize(availability, false,
                    () => { SellItem(curAvailability); },
                    () => { IncreaseItem(curAvailability, false); },
                    () => { DecreaseItem(curAvailability, false); },
                    ownedQuantity, purchaseQuantity, false);
                
                _characterObservable.ObserveQualityChange(availability.Quality,
                    x =>
                    {
                        UpdateQuantityPlayerOwns(curAvailability.Quality, x.EffectiveLevel, false);
                    }).AddTo(availabilityPresenter.Trans);
                
                _shopItemCollections.Add(new ShopItem(){Availability = availability, Presenter = availabilityPresenter, IsBuy = false});
            }

            DisplayShopArtwork(shop);
            // Opens on the buy tab, which also runs the first affordability pass over all rows.
            ShopPanelClicked(true);            
        }

        private void DisplayShopArtwork(Shop shop)
        {
            // With no shop image, only the ambient background is set. Otherwise the ambient
            // background and the shop image are set together.
            if (string.IsNullOrEmpty(shop.Image))
            {
                ArtworkPanel.SetBackground(ImageHelper.GetIcon(shop.GetAmbientShopIcon(), IconSize.Ambient));
            }
            else
            {
                ArtworkPanel.SetImages(ImageHelper.GetIcon(shop.GetAmbientShopIcon(), IconSize.Ambient), ImageHelper.GetIcon(shop.Image, IconSize.Normal));
            }
        }

        /// <summary>
        /// Matches on Quality alone, so buy and sell rows of that quality are both updated with the
        /// direction of the subscription that fired. A quality on both lists fires both
        /// subscriptions.
        /// </summary>
        private void UpdateQuantityPlayerOwns(Quality qualityChanged, int newAmount, bool buying)
        {
            foreach (var item in _shopItemCollections)
            {
                if (item.Availability.Quality == qualityChanged)
                {
                    item.Presenter.UpdateQuantityIfActive(newAmount, buying);
                }
            }
        }

        /// <summary>
        /// Sends a negative price total and a positive quantity. For example, Cost 5 with 3
        /// selected gives -15 and 3. The row's shown quantity is then refreshed from the
        /// character's new effective level.
        /// </summary>
        private void PurchaseItem(Availability availability)
        {
            if (_shopItemCollections == null) { return; }
            var item = _shopItemCollections.FirstOrDefault(x => x.Availability == availability);    
            if (item != null)
            {
                _shopService.ProcessTransaction(item.Availability.Quality, item.Availability.PurchaseQuality,
                -(availability.Cost * item.Presenter.ReturnQuantity()), item.Presenter.ReturnQuantity());

                if (item.Availability.Cost > 0)
                {
                    item.Presenter.UpdateQuantityIfActive(
                        _characterService.CurrentCharacter.GetEffectiveQualityLevel(item.Availability.Quality), true);
                }
            }

            // A purchase changes the player's wealth, so affordability is checked again on every
            // row, not only this one, each in its own direction and crew under the quarters cap.
            foreach (var shopItem in _shopItemCollections)
            {
                // For crew buy rows that pass the service check, the selected amount must also fit
                // in free quarters, which is the Quarters level minus the Crew level. For example,
                // Quarters 10 and Crew 7 allow up to 3. A quantity of 4 disables the button.
                var interactable = _shopService.CheckTransactionsValidity(shopItem.IsBuy, shopItem.Availability.PurchaseQuality,shopItem.Availability, shopItem.Presenter.ReturnQuantity());

                if (shopItem.IsBuy && shopItem.Availability.Quality == _wellKnownQualityProvider.Crew() && interactable)
                {
                    interactable = shopItem.Presenter.ReturnQuantity() <=
                                   _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                       _wellKnownQualityProvider.Quarters()) -
                                   _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                       _wellKnownQualityProvider.Crew());
                }

                shopItem.Presenter.SetBuySellButtonInteractability(interactable);
            }
        }

        /// <summary>
        /// Filters on !IsBuy, so the sell row is found even when a buy row for the same
        /// availability comes first. Signs are the reverse of a purchase: SellPrice 4 with 2
        /// selected sends +8 and -2.
        /// </summary>
        private void SellItem(Availability availability)
        {
            if (_shopItemCollections == null) { return; }
            var item = _shopItemCollections.FirstOrDefault(x => x.Availability == availability && !x.IsBuy);
            if (item != null)
            {
                _shopService.ProcessTransaction(item.Availability.Quality, item.Availability.PurchaseQuality,
                    availability.SellPrice * item.Presenter.ReturnQuantity(), -item.Presenter.ReturnQuantity());
                item.Presenter.UpdateQuantityIfActive(
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(item.Availability.Quality), false);

                // Only this row's button is rechecked after a sale, whereas a purchase rechecks
                // every row.
                item.Presenter.SetBuySellButtonInteractability(_shopService.CheckTransactionsValidity(false,
                    item.Availability.PurchaseQuality, item.Availability, item.Presenter.ReturnQuantity()));
            }
        }

        /// <summary>
        /// Steps by one every row that shares this Availability, buy and sell rows alike, using the
        /// clicked row's direction for price and validity. The character's wealth for the purchase
        /// quality goes to AlterQuantity with the unit price.
        /// </summary>
        private void IncreaseItem(Availability availability, bool buying)
        {
            if (_shopItemCollections == null) { return; }
            
            foreach (var item in _shopItemCollections.Where(x => x.Availability == availability))
            {
                var cost = buying ? item.Availability.Cost : item.Availability.SellPrice;
                item.Presenter.AlterQuantity(1, true, cost, buying, _shopService.ReturnCharactersWealthGivenPurchaseQuality(item.Availability.PurchaseQuality));
                
                var shouldBeInteractable = _shopService.CheckTransactionsValidity(buying, item.Availability.PurchaseQuality,
                    item.Availability, item.Presenter.ReturnQuantity());

                // Applies the same free-quarters cap as PurchaseItem to crew buy rows, using the
                // new selected quantity.
                if (buying && item.Availability.Quality == _wellKnownQualityProvider.Crew() && shouldBeInteractable)
                {
                    shouldBeInteractable = item.Presenter.ReturnQuantity() <=
                                           _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                               _wellKnownQualityProvider.Quarters()) -
                                           _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                               _wellKnownQualityProvider.Crew());
                }

                item.Presenter.SetBuySellButtonInteractability(shouldBeInteractable);
            }
        }

        /// <summary>
        /// Mirror of IncreaseItem, stepping down by one. Validity and the crew cap are then
        /// rechecked against the smaller quantity.
        /// </summary>
        private void DecreaseItem(Availability availability, bool buying)
        {
            if (_shopItemCollections == null) { return; }

            foreach (var item in _shopItemCollections.Where(x => x.Availability == availability))
            {
                var cost = buying ? item.Availability.Cost : item.Availability.SellPrice;
                item.Presenter.AlterQuantity(1, false, cost, buying, _shopService.ReturnCharactersWealthGivenPurchaseQuality(item.Availability.PurchaseQuality));
                var shouldBeInteractable =_shopService.CheckTransactionsValidity(buying,item.Availability.PurchaseQuality, item.Availability, item.Presenter.ReturnQuantity());

                if (buying && item.Availability.Quality == _wellKnownQualityProvider.Crew() && shouldBeInteractable)
                {
                    shouldBeInteractable = item.Presenter.ReturnQuantity() <=
                                           _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                               _wellKnownQualityProvider.Quarters()) -
                                           _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                               _wellKnownQualityProvider.Crew());
                }
                item.Presenter.SetBuySellButtonInteractability(shouldBeInteractable);
            }
        }

        /// <summary>
        /// Switching tabs resets every row's mode with SetToBuy and refreshes its owned amount.
        /// Buttons are then rechecked only for rows priced for the active tab.
        /// </summary>
        private void ShopPanelClicked(bool buyPanel)
        {
            ShopPanel.SetPanelButtonVisibility(buyPanel);

            foreach (var item in _shopItemCollections)
            {
                item.Presenter.SetToBuy(buyPanel, item.IsBuy);
                item.Presenter.UpdateQuantityIfActive(
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(item.Availability.Quality), buyPanel);

                // Rows are chosen here by the availability's Cost or SellPrice rather than by
                // IsBuy. On the buy tab, a sell row whose availability also has a Cost is checked
                // in the buy direction.
                if (item.Availability.Cost > 0 && buyPanel)
                {
                    bool interactable = _shopService.CheckTransactionsValidity(buyPanel,
                        item.Availability.PurchaseQuality, item.Availability, item.Presenter.ReturnQuantity());


                    if (item.Availability.Quality == _wellKnownQualityProvider.Crew() && interactable)
                    {
                        interactable = item.Presenter.ReturnQuantity() <=
                                               _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                               _wellKnownQualityProvider.Quarters()) -
                                               _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                               _wellKnownQualityProvider.Crew());


                    }

                    item.Presenter.SetBuySellButtonInteractability(interactable);
                }

                if (item.Availability.SellPrice > 0 && !buyPanel)
                {
                    item.Presenter.SetBuySellButtonInteractability(_shopService.CheckTransactionsValidity(buyPanel,
                        item.Availability.PurchaseQuality, item.Availability, item.Presenter.ReturnQuantity()));
                }
            }
        }

        private void Show()
        {
            
        }

        private void Hide()
        {
            
        }

        /// <summary>
        /// One displayed row: the availability it sells or buys, its presenter, and whether it is
        /// the buy-side or sell-side row.
        /// </summary>
        public class ShopItem
        {
            public Availability Availability { get; set; }
            public IAvailabilityPresenter Presenter { get; set; }
            public bool IsBuy { get; set; }
        }
    }
}
