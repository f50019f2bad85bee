/*
 * Shows a chosen facet's detail panel: the branch name, its description joined to the result
 * event's text, and a large icon resized to the sprite's height. It exposes a close-click stream
 * and a container for branch entries. FadeAndDestroy plays a fade-out animation and keeps a
 * callback, which CallOnDestroy later runs.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
    public class FacetChoicePresenter : Presenter, IFacetChoicePresenter
    {
        public Image Icon;
        public HyperText Name;
        public HyperText Description;
        public RectTransform BranchContainer;
        public Button CloseButton;

        private Action _fadeoutCallback;
        public Animator Animator;
        private const string FadeOutAnim = "FadeOut";

        public void Initialize(BranchPresentation parentBranch, EventPresentation resultEvent)
        {
            Name.text = parentBranch.Name;
            // The branch text and the event text are separated by a blank line.
            Description.text = parentBranch.Description + "\n \n" + resultEvent.Description;
            Icon.sprite = ImageHelper.GetIcon(parentBranch.Image, IconSize.Normal);
            ResizeImage();
        }

        UniRx.IObservable<Unit> IFacetChoicePresenter.OnCloseClick
        {
            get { return CloseButton.OnClickAsObservable(); }
        }

        RectTransform IFacetChoicePresenter.BranchesContainer
        {
            get { return BranchContainer; }
        }

        /// <summary>
        /// Only the latest callback is kept, so a second call replaces the first.
        /// </summary>
        public void FadeAndDestroy(Action callback)
        {
            _fadeoutCallback = callback;
            Animator.Play(FadeOutAnim);
        }

        /// <summary>
        /// Runs the callback stored by FadeAndDestroy, if any. Called before FadeAndDestroy, it
        /// does nothing.
        /// </summary>
        public void CallOnDestroy()
        {
            if (_fadeoutCallback != null)
            {
                _fadeoutCallback();
            }
        }

        /// <summary>
        /// The offset is (sprite height − DefaultIconSize) scaled by EventPreviewIconSize /
        /// DefaultIconSize. It moves the icon's left edge left and its top edge up by that amount.
        /// A sprite taller than the default therefore grows the icon leftward and upward, and a
        /// shorter one shrinks it.
        /// </summary>
        private void ResizeImage()
        {
            var height = Icon.sprite.rect.height;
            var offset = (height - ImageHelper.DefaultIconSize);
            offset *= (ImageHelper.EventPreviewIconSize / ImageHelper.DefaultIconSize);
            Icon.rectTransform.offsetMin = new Vector2(-offset, 0);
            Icon.rectTransform.offsetMax = new Vector2(0, offset);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterProgression/FacetChoicePresenter"; }
        }
    }
}
