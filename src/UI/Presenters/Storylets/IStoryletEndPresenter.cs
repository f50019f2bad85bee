/*
 * Contract for the storylet end view, initialised in one call with the event presentation and the
 * result messages to show.
 */
using System.Collections.Generic;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IStoryletEndPresenter : IPresenter
    {
        void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages);
    }
}
