/*
 * Shows one facet option the player can pick: the branch name, its description and the id recorded
 * from the branch. It exposes a choose-click stream and containers for effect and requirement
 * entries. A requirement presenter factory is injected into a private field.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
    public class FacetTwistPresenter : Presenter, IFacetTwistPresenter
    {
        /// <summary>
        /// Filled by Zenject field injection, not by a constructor, so it is only set once the
        /// container has injected this component.
        /// </summary>
        [Inject]
        private IPresenterFactory<IRequirementPresenter> _requirementFactory;

        /// <summary>
        /// Recorded from the branch in Initialize so a click handler can tell which branch this
        /// option stands for.
        /// </summary>
        [ReadOnly]
        public int BranchId;
        public Button Button;
        public RectTransform HighwayEffects;
        public RectTransform RequirementEffects;
        public HyperText Name;
        public HyperText Description;
        /// <summary>
        /// These two public fields are not assigned anywhere in this class.
        /// </summary>
        public IChallengePresenter ChallengePresenter;
        public List<IRequirementPresenter> RequirementPresenters;

        public UniRx.IObservable<Unit> ChooseFacet
        {
            get { return Button.OnClickAsObservable(); }
        }

        RectTransform IFacetTwistPresenter.HighwayEffectsContainer
        {
            get { return HighwayEffects; }
        }

        RectTransform IFacetTwistPresenter.RequirementContainer
        {
            get { return RequirementEffects; }
        }

        public void Initialize(BranchPresentation theBranch)
        {
            BranchId = theBranch.Id;
            Name.text = theBranch.Name;
            Description.text = theBranch.Description;
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterProgression/FacetTwistPresenter"; }
        }
    }
}
