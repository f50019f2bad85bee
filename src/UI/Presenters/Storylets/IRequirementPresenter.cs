/*
 * Contract for a presenter initialised once from a requirement's presentation data.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IRequirementPresenter : IPresenter
    {
        void Initialize(QRequirementPresentation requirement);
    }
}
