/*
 * Contract for a twist view. After Initialize, CreateBranch returns a branch presenter for each
 * branch passed in, DeleteAllExcept is handed the branch to keep, and UnhideContinueButton reveals
 * the continue button.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Transform = UnityEngine.Transform;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IStoryletTwistPresenter : IPresenter
    {
        void Initialize(EventPresentation eventPresentation);
        IBranchPresenter CreateBranch(BranchPresentation item);

        Transform FetchContentTransform();

        void DeleteAllExcept(IBranchPresenter except);

        void UnhideContinueButton();
    }
}
