/*
 * Answers shop queries for the current character. It finds a setting's shops through its exchange,
 * drops shops whose required qualities are not met, and tells shipyards apart by whether any
 * availability fills the current-locomotive slot. It also reads a ship's armour, hold and quarters
 * levels. For trades, CheckTransactionsValidity compares price or quantity with the character's
 * effective quality levels, and ProcessTransaction applies both quality changes to the character
 * as given.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Exceptions;
using Priderel.Core.Provider;
using Priderel.Core.QAssocExtensions;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using Influence = Priderel.Core.Influence;
using System.Linq;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.QSimpleCondition;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class ShopService : IShopService
    {
        private readonly IExchangeRepository _exchangeRepository;
        private readonly ISettingRepository _settingRepository;
        private readonly ICharacterService _characterService;
        private readonly IQualityRepository _qualityRepository;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ILogger _logger;

        public ShopService(IExchangeRepository exchangeRepository, ISettingRepository settingRepository, ICharacterService characterService, IQualityRepository qualityRepository, IWellKnownQualityProvider wellKnownQualityProvider, ILogger logger)
        {
            _exchangeRepository = exchangeRepository;
            _settingRepository = settingRepository;
            _characterService = characterService;
            _qualityRepository = qualityRepository;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _logger = logger;
        }


        /// <summary>
        /// Plain holder for a ship's enhancement levels; any stat the ship lacks stays 0.
        /// </summary>
        public class ShipTradeStats
        {
            public int Armour;
            public int Hold;
            public int Quarters;
        }

        public IEnumerable<Shop> GetShopsGivenSetting(int settingId)
        {

            var setting = _settingRepository.Get(settingId);
            // The exchange is loaded by id from its own repository rather than used from the
            // setting object.
            var exchange = _exchangeRepository.Get(setting.Exchange.Id);

            return exchange.Shops;
        }


        public IEnumerable<Shop> RemoveIneligibleShops(IEnumerable<Shop> shops)
        {
            // The filter is lazy, so OpenFor is checked against whichever character is current
            // when the result is enumerated, not when this method runs.
            return shops.Where(x => x.QualitiesRequired.OpenFor(_characterService.CurrentCharacter));
        }


        public IEnumerable<Shop> GivenShopsFilterOutShipyards(IEnumerable<Shop> shops)
        {
            // ToList runs IsShopAShipyard on every shop now, so any null-quality warnings are
            // logged during this call.
            var filteredShops = shops.Where(shop => !IsShopAShipyard(shop)).ToList();

            return filteredShops;
        }


        public ShipTradeStats ReturnShipTradeStats(Quality ship)
        {

            var shipTradeStats = new ShipTradeStats();

            // Each enhancement is tested against all three qualities; if one appears twice, the
            // later level wins.
            foreach (var enhancement in ship.Enhancements)
            {


                if (enhancement.AssociatedQuality == _wellKnownQualityProvider.MaxHull())
                {
                    shipTradeStats.Armour = enhancement.Level;
                }

                if (enhancement.AssociatedQuality == _wellKnownQualityProvider.MaxHold())
                {
                    shipTradeStats.Hold = enhancement.Level;
                }

                if (enhancement.AssociatedQuality == _wellKnownQualityProvider.Quarters())
                {
                    shipTradeStats.Quarters = enhancement.Level;
                }
            }

            return shipTradeStats;
        }

        /// <summary>
        /// Keeps the availabilities whose quality is assigned to the current-locomotive slot. A
        /// null quality is logged and skipped; a quality with no slot is skipped silently.
        /// </summary>
        public List<Availability> ReturnShipsInShop(Shop shop)
        {

            var availibilities = new List<Availability>();

            foreach (var availability in shop.Availabilities)
            {

                if (availability.Quality == null)
                {
                    _logger.LogWarning("Quality on shop availability was null");
                    continue;
                }

                if (availability.Quality.AssignToSlot == null)
                {

                    continue;
                }

               if (availability.Quality.AssignToSlot == _wellKnownQualityProvider.CurrentLocomotive())
                {
                    availibilities.Add(availability);
                }

            }

            return availibilities;

        }

        public bool IsShopAShipyard(Shop shop)
        {

            foreach (var availability in shop.Availabilities)
            {
                // A null quality is logged and skipped, as in ReturnShipsInShop, so a later ship
                // still makes the shop a shipyard.
                if (availability.Quality == null)
                {
                    _logger.LogWarning("Quality on shop availability was null");
                    continue;
                }

                // Uses the same test as ReturnShipsInShop, but stops at the first match.
                if (availability.Quality.AssignToSlot != null && availability.Quality.AssignToSlot == _wellKnownQualityProvider.CurrentLocomotive())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both amounts go to AcquireQuality exactly as passed, with no sign change or check here,
        /// so the caller decides which quality goes down. Validity is the separate
        /// CheckTransactionsValidity call.
        /// </summary>
        public void ProcessTransaction(Quality transactionItem, Quality purchaseQuality, int valueOfTransaction, int amountOfItemsInTransaction)
        {
            _characterService.CurrentCharacter.AcquireQuality(transactionItem, amountOfItemsInTransaction);
            _characterService.CurrentCharacter.AcquireQuality(purchaseQuality, valueOfTransaction);
        }

        public bool CheckTransactionsValidity(bool buying, Quality purchaseQuality, Availability item, int quantity)
        {
            if (buying)
            {
                
                // Buying compares the total price with the character's level of the paying
                // quality. A cost of 15 and quantity 4 needs 60, so a balance of 50 fails. A
                // quantity of 0 costs nothing and passes.
                var totalPrice = item.Cost * quantity;
                var currentWealthForPurchase = ReturnCharactersWealthGivenPurchaseQuality(purchaseQuality);

                if (currentWealthForPurchase < totalPrice)
                {
                    return false;
                }
            }
            else
            {
                //We cannot sell 0 items (We always sell atleast 1)
                if (quantity == 0)
                {
                    return false;
                }

                //We also cannot sell more than we currently have
                var availibilityCount = ReturnAvailibilityQuantityOnCharacter(item);

                // Stock is the character's effective level of the item's quality. Selling 5 with 3
                // held fails; selling exactly 3 passes.
                if (availibilityCount < quantity)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Wealth is the character's effective level of whichever quality pays for the purchase.
        /// </summary>
        public int ReturnCharactersWealthGivenPurchaseQuality(Quality purchaseQuality)
        {
            return _characterService.CurrentCharacter.GetEffectiveQualityLevel(purchaseQuality);
        }

        public int ReturnAvailibilityQuantityOnCharacter(Availability availablity)
        {
            return _characterService.CurrentCharacter.GetEffectiveQualityLevel(availablity.Quality);
        }
    }
}
