/*
 * Contract for one shop line. Initialize wires the click and quantity callbacks and passes in the
 * player's owned quantity and starting wealth. AlterQuantity and UpdateQuantityIfActive change the
 * chosen amount, and ReturnQuantity reads it back.
 */
using System;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Shops
{
    public interface IAvailabilityPresenter : IPresenter
    {
        void Initialize(Availability availability, bool buy, Action onClick, Action increaseItem, Action decreaseItem, int playerOwnsQuantity, int playersInitialWealth, bool buttonInteractable);
        void AlterQuantity(int increaseValue, bool increase, int basePrice, bool buy, int playersCurrentWealth);
        int ReturnQuantity();
        void UpdateQuantityIfActive(int newAmount, bool buy);
        void SetToBuy(bool playerIsBuying, bool isBuyItem);
        void SetBuySellButtonInteractability(bool active);
    }
}
