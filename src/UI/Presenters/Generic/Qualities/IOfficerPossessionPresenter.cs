/*
 * Contract for a disposable presenter of one officer possession. It is set up from presentation
 * data, identified by OfficerId, raises clicks and takes assign or unassign calls.
 */
using System;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities
{
    public interface IOfficerPossessionPresenter : IPresenter, IDisposable
    {
        int OfficerId { get; }
        UniRx.IObservable<Unit> WhenClicked { get; }
        void Init(PossessionPresentation presentation);
        void Assign();
        void Unassign();
    }
}
