/*
 * Contract for a collapsible quest entry. Init sets the quest and its starting expanded state,
 * OnClickHeader streams header clicks, Expanded reports the state, and subtasks go in
 * SubtaskContainer.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Journal
{
    public interface IQuestPresenter : IPresenter
    {
        RectTransform SubtaskContainer { get; }
        void Init(PossessionPresentation quest,bool expanded);
        IObservable<Unit> OnClickHeader { get; }
        bool Expanded { get; }
        void Toggle();
    }
}
