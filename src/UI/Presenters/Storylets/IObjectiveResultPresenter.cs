/*
 * Contract for an objective result presenter; unlike its result siblings, its setup method is
 * named Init.
 */
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IObjectiveResultPresenter : IPresenter
    {
        void Init(QResultPresentation presentation);
    }
}
