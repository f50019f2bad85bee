/*
 * Builds the end-of-storylet results screen from an event and its result messages. Quality
 * messages are grouped into quest headings with their objective lines, headline rows and standard
 * rows, each made by an injected presenter factory. Other messages become bullet lines in one text
 * block. Quests are created before objectives, so objectives attach to the heading from their
 * quest's own result. Missing parents are built from the quality repository. Sections left with
 * nothing to show are hidden at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Priderel.Core.DataInterfaces;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.Enums;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	public class StoryletEndPresenter : Presenter, IStoryletEndPresenter
    {
        [Inject] private IPresenterFactory<IHeadlineResultPresenter> _headlineFactory;
        [Inject] private IPresenterFactory<IQuestResultPresenter> _questFactory;
        [Inject] private IPresenterFactory<IObjectiveResultPresenter> _objectiveFactory;
        [Inject] private IPresenterFactory<IStandardResultPresenter> _standardFactory;
        [Inject] private IQualityRepository _qualityRep;

        public HyperText Title;
        public HyperText Description;
        public HyperText OtherMessages;
        public RectTransform HeadlineMessages;
        public RectTransform StandardMessages;

        /// <summary>
        /// Prefix for each line appended to OtherMessages.
        /// </summary>
        private static string BULLET = "● ";

        /// <summary>
        /// Quest headings created so far, searched by QuestId when attaching objectives.
        /// </summary>
        private List<IQuestResultPresenter> _quests = new List<IQuestResultPresenter>();

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/StoryletEnd"; }
        }

        public void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages)
        {
            if (string.IsNullOrEmpty(eventPresentation.Name))
            {
                Title.gameObject.SetActive(false);
            }
            else
            {
                Title.text = eventPresentation.Name;
            }

            if (string.IsNullOrEmpty(eventPresentation.Description))
            {
                Description.gameObject.SetActive(false);
            }
            else
            {
                Description.text = eventPresentation.Description;
            }

            // Materialised once, because the messages are enumerated several times below.
            var results = messages.ToArray();

            // Only QResultPresentation quality messages are grouped. Hidden-category results are
            // dropped from every section.
            var qualityMessages = results.Where(x => x.IsQualityMessage)
                .OfType<QResultPresentation>()
                .Where(y => y.Category != Category.Hidden)
                .ToList();

            foreach (var newQuest in qualityMessages.Where(x => x.Category == Category.Quest))
            {
                AddQuest(newQuest);
            }

            // Only objectives tied to a quest (QuestId not 0) are drawn, each under its quest
            // heading.
            foreach (var objective in qualityMessages
                .Where(x => x.Category == Category.Objective && x.QuestId != 0))
            {
                // An objective that was 0 and is still 0 did not change and gets no line.
                if(objective.LevelBefore == 0 && objective.LevelAfter == 0) continue;

                var parent =_quests.FirstOrDefault(x => x.QuestId == objective.QuestId);

                // The quest had no result message of its own. A heading is built from the stored
                // quality and cached, so later objectives of the same quest reuse it.
                if (parent == null)
                {
                    parent = _questFactory.Create(HeadlineMessages, string.Empty);
                    parent.Initialize(_qualityRep.Get(objective.QuestId));
                    _quests.Add(parent);
                }
                var presenter = _objectiveFactory.Create(parent.ObjectivesContainer, string.Empty);
                presenter.Init(objective);
            }

            // Excludes quests, objectives and anything carrying a QuestId. Only results with
            // Headline or Standard priority are drawn below, and other priorities are not shown.
            var nonQuestMessages = qualityMessages
                .Where(x => x.Category != Category.Quest && x.Category != Category.Objective && x.QuestId == 0).ToList();

            foreach (var headline in
                nonQuestMessages.Where(x => x.Priority == ResultMessagePriority.Headline))
            {
                AddHeadline(headline);
            }

            foreach (var standard in
                nonQuestMessages.Where(x => x.Priority == ResultMessagePriority.Standard))
            {
                AddStandard(standard);
            }

            // Non-quality results bypass the Hidden filter and are all listed as bullet text.
            foreach (var other in results.Where(x => !x.IsQualityMessage))
            {
                AddOther(other);
            }

            // The headline area also holds quest headings, so it stays visible if any quest,
            // objective or headline-priority message exists.
            if (!qualityMessages.Any(x => x.Category == Category.Quest || x.Category == Category.Objective || x.Priority == ResultMessagePriority.Headline))
            {
                HeadlineMessages.gameObject.SetActive(false);
            }

            // Also true when there are no results at all, since All over an empty array is true.
            if (results.All(x => x.IsQualityMessage))
            {
                OtherMessages.gameObject.SetActive(false);
            }
        }

        private void AddOther(IResultPresentation message)
        {
            // Appends to whatever text OtherMessages already holds, one bulleted line per message.
            OtherMessages.text += BULLET + message.Message + "\n";
        }

        private void AddHeadline(QResultPresentation presentation)
        {
            var headline = _headlineFactory.Create(HeadlineMessages, string.Empty);
            headline.Initialize(presentation);
        }

        private void AddQuest(QResultPresentation presentation)
        {
            var quest = _questFactory.Create(HeadlineMessages, string.Empty);
            quest.Initialize(presentation);
            _quests.Add(quest);
        }

        private void AddStandard(QResultPresentation presentation)
        {
            var standard = _standardFactory.Create(StandardMessages, string.Empty);
            standard.Initialize(presentation);
        }
    }
}
