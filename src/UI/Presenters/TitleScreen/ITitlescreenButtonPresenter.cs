/*
 * Contract for a title screen button that exposes click and select streams, where select carries
 * the pointer event, plus settable text and interactability.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UniRx;
using UnityEngine.EventSystems;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
    public interface ITitlescreenButtonPresenter : IPresenter
    {
        IObservable<Unit> WhenClickButton { get; }
        IObservable<PointerEventData> WhenSelectButton { get; }
        string ButtonText { get; set; }
        void SetInteractable(bool interactable);
    }
}
