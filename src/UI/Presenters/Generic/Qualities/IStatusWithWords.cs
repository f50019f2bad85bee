/*
 * Same shape as IStatusWithNumber: a disposable presenter configured by one Setup call with
 * possession presentation data.
 */
using System;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities
{
    public interface IStatusWithWords : IPresenter, IDisposable
    {
        void Setup(PossessionPresentation presentation);
    }
}
