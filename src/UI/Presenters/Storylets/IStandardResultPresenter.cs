/*
 * Contract for a standard result presenter, initialised from one QResultPresentation like the
 * headline result presenter.
 */
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IStandardResultPresenter : IPresenter
    {
        void Initialize(QResultPresentation resultPresentation);
    }
}
