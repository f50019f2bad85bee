/*
 * Contract for a disposable presenter configured by one Setup call that takes a possession's
 * presentation data.
 */
using System;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities
{
    public interface IStatusWithNumber : IPresenter, IDisposable
    {
        void Setup(PossessionPresentation presentation);
    }
}
