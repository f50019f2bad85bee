/*
 * Runs the in-progress storylet view. It sets the title, description and images, creates branch
 * presenters under the body container and keeps track of them. Once a branch is chosen, it hides
 * the others. The continue button is revealed on request. Continue asks the storylet controller to
 * show available storylets, then destroys this view.
 */
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public class StoryletTwistPresenter : Presenter, IStoryletTwistPresenter
    {
        /// <summary>
        /// Creates each branch view.
        /// </summary>
        [Inject] private IPresenterFactory<IBranchPresenter> _presenterFactory;
        /// <summary>
        /// Used by Continue to return to the available storylets.
        /// </summary>
        [Inject] private IStoryletController _storyletController;

        public HyperText Title;
        public HyperText Description;
        public Transform BodyContainer;
        public GameObject ButtonContainer;
        public List<IBranchPresenter> BranchPresenters;
        public Image UpperImage;
        public Image LowerImage;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/StoryletTwist"; }
        }

        public void Initialize(EventPresentation eventPresentation)
        {
            // Replaces the list on each Initialize, so branches from an earlier event are no
            // longer tracked.
            BranchPresenters = new List<IBranchPresenter>();
            Title.text = eventPresentation.Name;
            Description.text = eventPresentation.Description;
            // The event's single image is used for both the upper and lower slots.
            SetImages(eventPresentation.Image, eventPresentation.Image);
        }

        public IBranchPresenter CreateBranch(BranchPresentation item)
        {
            // Branches are parented under BodyContainer, the same transform FetchContentTransform
            // returns.
            var branch = _presenterFactory.Create(BodyContainer, string.Empty);
            BranchPresenters.Add(branch);
            return branch;
        }

        /// <summary>
        /// Other branches are deactivated, not destroyed. The list is then reduced to the kept
        /// branch, or to nothing if except was never added.
        /// </summary>
        public void DeleteAllExcept(IBranchPresenter except)
        {
            var presentersToDelete = BranchPresenters.Where(x => x != except).ToList();
            foreach (var branchPresenter in presentersToDelete)
            {
                branchPresenter.SetActive(false);
            }

            BranchPresenters = BranchPresenters.Except(presentersToDelete).ToList();
        }

        public Transform FetchContentTransform()
        {
            return BodyContainer;
        }

        public void UnhideContinueButton()
        {
            ButtonContainer.SetActive(true);
        }

        /// <summary>
        /// The controller is told first, then this view is destroyed, so the call runs while this
        /// presenter still exists.
        /// </summary>
        public void Continue()
        {
            _storyletController.AvailableStorylets();
            Destroy();
        }

        public void SetImages(string upper, string lower)
        {
			UpperImage.sprite = Utilities.ImageHelper.GetIcon(upper, Utilities.IconSize.Normal);
            LowerImage.sprite = Utilities.ImageHelper.GetIcon(lower, Utilities.IconSize.Normal);
        }
    }
}
