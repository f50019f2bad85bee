/*
 * Opens a modal twist presenter for an event and creates one branch presenter for each of its
 * child branches. Each branch gets a callback that, when invoked, keeps only that branch and
 * reveals the continue button.
 */
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class StoryletTwistController : Controller, IStoryletTwistController
    {
        private readonly IStoryletService _storyletService;
        private readonly IPresenterFactory<IStoryletTwistPresenter> _twistFactory;

        public StoryletTwistController
        (
            IStoryletService storyletService
            ,IPresenterFactory<IStoryletTwistPresenter> twistPresenterFactory
        )
        {
            _storyletService = storyletService;
            _twistFactory = twistPresenterFactory;
        }

        /// <summary>
        /// The twist presenter comes from the factory on Director.Modal and is initialized before
        /// any branch is added, since CreateBranch is called on that presenter.
        /// </summary>
        public void TwistStorylets(EventPresentation eventPresentation)
        {
            var twistPresenter = _twistFactory.Create(Director.Modal);
            twistPresenter.Initialize(eventPresentation);

            foreach (var childBranch in eventPresentation.ChildBranches)
            {
                var childPresenter = twistPresenter.CreateBranch(childBranch);

                // The callback captures this loop's childPresenter, so each branch later keeps
                // itself rather than the last branch created.
                childPresenter.Initialize(childBranch, () =>
                {
                    CreateEndContent(twistPresenter, childPresenter);
                });
            }
        }

        public void CreateEndContent(IStoryletTwistPresenter twistPresenter, IBranchPresenter branchPresenter)
        {
            // Other branches are removed before the continue button is revealed.
            twistPresenter.DeleteAllExcept(branchPresenter);
            twistPresenter.UnhideContinueButton();
        }
    }
}
