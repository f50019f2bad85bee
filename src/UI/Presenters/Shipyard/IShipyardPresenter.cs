/*
 * Contract for the shipyard panel, initialised from one Shop.
 */
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Shipyard
{
    public interface IShipyardPresenter : IPanelPresenter
    {
        void Initialize(Shop shop);
    }
}
