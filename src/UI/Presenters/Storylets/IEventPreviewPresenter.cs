/*
 * Contract for an event preview, initialised with its presentation data and the action to run on
 * click.
 */
using System;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IEventPreviewPresenter : IPresenter
    {
        void Initialize(EventPreviewPresentation item, Action onClick);
    }
}
