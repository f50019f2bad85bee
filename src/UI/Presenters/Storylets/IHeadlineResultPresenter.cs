/*
 * Contract for a headline result presenter, initialised from one QResultPresentation.
 */
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IHeadlineResultPresenter : IPresenter
    {
        void Initialize(QResultPresentation resultPresentation);
    }
}
