/*
 * Contract for the in-storylet view, initialised from the event presentation, with branch views
 * placed in BranchContainer.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IStoryletInPresenter : IPresenter
    {
        void Initialize(EventPresentation eventPresentation);
        RectTransform BranchContainer { get; }
    }
}
