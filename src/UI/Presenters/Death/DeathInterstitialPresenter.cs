/*
 * Backs the death screen itself: it sets the title text and exposes the footer, left and right
 * containers. The controller places the quit button and the two choice panels into these
 * containers.
 */
using Candlelight.UI;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Death
{
    public class DeathInterstitialPresenter : Presenter, IDeathInterstitialPresenter
    {
        public HyperText Title;
        public RectTransform FooterButton;
        public RectTransform LeftContainer;
        public RectTransform RightContainer;

        /// <summary>
        /// The explicit implementations give the interface read-only access to the
        /// inspector-assigned containers.
        /// </summary>
        RectTransform IDeathInterstitialPresenter.FooterButton
        {
            get { return FooterButton; }
        }

        RectTransform IDeathInterstitialPresenter.LeftContainer
        {
            get { return LeftContainer; }
        }

        RectTransform IDeathInterstitialPresenter.RightContainer
        {
            get { return RightContainer; }
        }

        public void Init(string title)
        {
            Title.text = title;
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Death/DeathInterstitial"; }
        }
    }
}
