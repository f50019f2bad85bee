/*
 * Contract for the panel of available storylets, initialised with an area and a no-events flag.
 */
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IStoryletAvailablePresenter : IPanelPresenter
    {
        void Initialize(Area area, bool noEvents);
    }
}
