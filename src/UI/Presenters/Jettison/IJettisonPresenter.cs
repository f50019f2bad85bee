/*
 * Contract for the jettison view. It is initialised with the hold size and whether cancelling is
 * allowed, and it reports confirm and cancel as observables. UpdateCanCancel takes maximum and
 * occupied hold.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Jettison
{
    public interface IJettisonPresenter : IPresenter
    {
        int OccupiedHold { get; set; }

        IObservable<Unit> ConfirmJettison { get; }
        IObservable<Unit> CancelJettison { get; }

        void Initialise(int hold, bool allowCancel);

        RectTransform Hold { get; }

        RectTransform Jettison { get; }

        void UpdateCanCancel(int maxHold, int occupiedHold);
    }
}
