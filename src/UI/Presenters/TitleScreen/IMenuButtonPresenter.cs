/*
 * Contract for a menu button that exposes its click stream and settable text and can be
 * deactivated.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
    public interface IMenuButtonPresenter : IPresenter
    {
        IObservable<Unit> WhenClickButton { get; }
        string ButtonText { get; set; }
        void DeactivateButton();
    }
}
