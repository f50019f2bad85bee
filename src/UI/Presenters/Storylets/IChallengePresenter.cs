/*
 * Contract for a presenter initialised once from a challenge's presentation data.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IChallengePresenter : IPresenter
    {
        void Initialize(ChallengePresentation challenge);
    }
}
