/*
 * Contract for a quest result, identified by QuestId. It is initialised either from a result
 * presentation or directly from a quest quality, and its objectives go in ObjectivesContainer.
 */
using Priderel.Core;
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
    public interface IQuestResultPresenter : IPresenter
    {
        int QuestId { get; }

        RectTransform ObjectivesContainer { get; }

        void Initialize(QResultPresentation resultPresentation);
        void Initialize(Quality questQuality);
    }
}
