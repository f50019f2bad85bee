/*
 * Contract for a shipyard entry, initialised in one call with a ship quality, four stats and a
 * cost.
 */
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Shipyard
{
    public interface IShipAvailabilityPresenter : IPresenter
    {
        void Initialize(Quality ship, int armour, int quarters, int hold, int handling, int cost);
    }
}
