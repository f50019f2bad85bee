/*
 * Shows the opening of a storylet, its title and description. It exposes the Branches transform as
 * the container where branch choices are placed.
 */
using System;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	public class StoryletInPresenter : Presenter, IStoryletInPresenter
    {
        public HyperText Title;
        public HyperText Description;
        public RectTransform Branches;

        /// <summary>
        /// Explicit interface member returning the Branches field, so callers parent branch views
        /// there.
        /// </summary>
        RectTransform IStoryletInPresenter.BranchContainer
        {
            get { return Branches; }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/StoryletIn"; }
        }

        public void Initialize(EventPresentation eventPresentation)
        {
            Title.text = eventPresentation.Name;
            Description.text = eventPresentation.Description;
        }

        public void AddPreview(BranchPresentation item, Action onClick)
        {
        }
    }
}
