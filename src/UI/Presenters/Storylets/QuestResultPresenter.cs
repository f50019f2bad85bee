/*
 * Shows a quest heading in the storylet end screen and exposes a container for its objective
 * lines. It can be filled from a quest result message or directly from a quest Quality. QuestId is
 * recorded either way so objectives can be matched to their parent quest.
 */
using Candlelight.UI;
using Priderel.Core;
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	using global::Galdelio.Assets.Code.Galdelio.Utilities;

	public class QuestResultPresenter : Presenter, IQuestResultPresenter
    {
        public HyperText Name;
        public HyperText Description;
        public Image Icon;
        public RectTransform Objectives;

        /// <summary>
        /// StoryletEndPresenter matches objective results to this heading by this id.
        /// </summary>
        public int QuestId { get; private set; }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/QuestResultPresenter"; }
        }

        /// <summary>
        /// Explicit interface member, so objective presenters can be parented under Objectives
        /// without a public field on the interface.
        /// </summary>
        RectTransform IQuestResultPresenter.ObjectivesContainer
        {
            get { return Objectives; }
        }

        public void Initialize(QResultPresentation resultPresentation)
        {
            QuestId = resultPresentation.QuestId;

            Name.text = resultPresentation.QualityName;

            // An empty or null message hides the description object instead of leaving a blank
            // gap.
            if (string.IsNullOrEmpty(resultPresentation.Message))
            {
                Description.gameObject.SetActive(false);
            }
            else
            {
                Description.text = resultPresentation.Message;
            }

            Icon.sprite = ImageHelper.GetIcon(resultPresentation.ImageName, IconSize.Small);
            Tooltip.Bind(Icon.gameObject, string.Empty, resultPresentation.Tooltip);
        }

        /// <summary>
        /// Used when an objective's quest had no result message of its own. This path always hides
        /// the description and binds no tooltip.
        /// </summary>
        public void Initialize(Quality questQuality)
        {
            Name.text = questQuality.Name;
            Description.gameObject.SetActive(false);
            Icon.sprite = ImageHelper.GetIcon(questQuality.Image, IconSize.Small);
            QuestId = questQuality.Id;
        }
    }
}
