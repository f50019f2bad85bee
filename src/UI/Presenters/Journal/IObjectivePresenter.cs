/*
 * Contract for a journal objective presenter that Init fills from possession presentation data.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Journal
{
    public interface IObjectivePresenter : IPresenter
    {
        void Init(PossessionPresentation presentation);
    }
}
