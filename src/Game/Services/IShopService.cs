/*
 * Covers shop queries and trading: finding shops for a setting id, filtering out ineligible shops
 * or shipyards, checking and processing transactions paid in a purchase Quality, and reading a
 * ship's trade stats or the ships a shop offers. The using static directive lets ShopService's
 * nested types be named without qualification.
 */
using System.Collections.Generic;
using Priderel.Core;
using static Galdelio.Assets.Code.Galdelio.Game.Services.ShopService;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IShopService
	{
		IEnumerable<Shop> GetShopsGivenSetting(int settingId);

		IEnumerable<Shop> RemoveIneligibleShops(IEnumerable<Shop> currentExchange);

		IEnumerable<Shop> GivenShopsFilterOutShipyards(IEnumerable<Shop> shops);

		bool IsShopAShipyard(Shop shop);

		void ProcessTransaction(Quality transactionItem, Quality purchaseQuality, int valueOfTransaction, int amountOfItemsInTransaction);

		int ReturnCharactersWealthGivenPurchaseQuality(Quality purchaseQuality);

		bool CheckTransactionsValidity(bool buying, Quality purchaseQuality, Availability item, int quantity);

		ShipTradeStats ReturnShipTradeStats(Quality ship);

		List<Availability> ReturnShipsInShop(Shop shop);
	}
}
