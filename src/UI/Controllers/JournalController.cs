/*
 * Shows the journal as a scroll panel that lists the character's quests, each with its objectives,
 * and lets the player expand or collapse each quest. Opening it pauses the game. Closing it
 * unpauses only when no other panel is still open. The expanded state of each quest is kept in
 * _toggledQuests, which lives as long as the controller, so the state carries over between
 * openings.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Interfaces.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Journal;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Officers;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class JournalController : Controller, IJournalController
    {
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IPresenterFactory<IScrollPanelPresenter> _scrollPanelFactory;
        private readonly IPresenterFactory<IQuestPresenter> _questFactory;
        private readonly IPresenterFactory<IJournalPresenter> _journalPresenterFactory;
        private readonly IPresenterFactory<IObjectivePresenter> _objectiveFactory;
        /// <summary>
        /// Tracks whether the panel is open so that Toggle can choose between Show and Hide.
        /// </summary>
        private bool _currentlyOpen;
        
        /// <summary>
        /// Keyed by quest id; created once in the constructor, so entries survive Hide and later
        /// Show calls.
        /// </summary>
        private Dictionary<int, bool> _toggledQuests;
        private IScrollPanelPresenter _scrollPanelPresenter;

        public JournalController(IGameState gameState,
            ICharacterService characterService,
            IPresenterFactory<IScrollPanelPresenter> scrollPanelFactory,
            IPresenterFactory<IQuestPresenter> questFactory,
            IPresenterFactory<IJournalPresenter> journalPresenterFactory,
            IPresenterFactory<IObjectivePresenter> objectiveFactory)
        {
            _gameState = gameState;
            _characterService = characterService;
            _scrollPanelFactory = scrollPanelFactory;
            _questFactory = questFactory;
            _journalPresenterFactory = journalPresenterFactory;
            _objectiveFactory = objectiveFactory;
            _toggledQuests = new Dictionary<int, bool>();
        }

        public void Toggle()
        {
            if (_currentlyOpen)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void Show()
        {
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _currentlyOpen = true;
            SetUpScrollPanel();

            var journalPresenter = _journalPresenterFactory.Create(_scrollPanelPresenter.GetContent());

            // Ordering by !QuestCompleted sorts false before true, so completed quests are listed
            // ahead of incomplete ones.
            var quests = _characterService.GetPossessionsForCategory(Category.Quest).OrderBy(x => !x.QuestCompleted);

            foreach (var quest in quests)
            {
                // A quest seen for the first time starts collapsed.
                if (!_toggledQuests.ContainsKey(quest.Id))
                {
                    _toggledQuests.Add(quest.Id, false);
                }

                var presenter = _questFactory.Create(journalPresenter.Container);
                presenter.Init(quest, _toggledQuests[quest.Id]);
                presenter.OnClickHeader.Subscribe(x => ToggleQuest(presenter, quest.Id));

                var objectives = _characterService.GetObjectivesForQuest(quest.Id);
                foreach (var objective in objectives)
                {
                    var objectivePresenter = _objectiveFactory.Create(presenter.SubtaskContainer);
                    objectivePresenter.Init(objective);
                }
            }
        }

        private void ToggleQuest(IQuestPresenter presenter, int questId)
        {
            presenter.Toggle();
            // The state is read back from the presenter after it toggles, so the stored value
            // always matches what is displayed.
            _toggledQuests[questId] = presenter.Expanded;
        }

        private void SetUpScrollPanel()
        {
            // The panel is created at the layout position Director picks, and SetPanel registers
            // it under that key; Hide clears it through CurrentLocation.
            var panelLayout = Director.GetCorrectPanel();
            _scrollPanelPresenter = _scrollPanelFactory.Create(panelLayout.Value);
            _scrollPanelPresenter.Title = "Journal";
            _scrollPanelPresenter.OnCloseClick.Subscribe(x => Hide());

            Director.SetPanel(_scrollPanelPresenter, panelLayout.Key);
        }

        private void Hide()
        {
            Director.ClearPanel(_scrollPanelPresenter.CurrentLocation);
            _scrollPanelPresenter.Destroy();
            _currentlyOpen = false;
            // Another panel may still be open, so the pause is only lifted once Director reports
            // no panels left.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }
    }
}
