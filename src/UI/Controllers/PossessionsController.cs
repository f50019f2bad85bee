/*
 * Shows the character's Curiosity possessions and the Sovereigns currency level in a scroll panel
 * placed by Director. Toggle, or the panel's close button, opens and closes it. Opening pauses the
 * game, and closing unpauses it only once Director reports that no panels remain. Possessions are
 * grouped into collapsible categories whose expanded state is remembered by name between openings.
 * Every possession gets both a preview presenter and an expanded presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Possessions;
using UniRx;
using UnityEngine;
using Constants = Galdelio.Assets.Code.Priderel.Presentation.Constants;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class PossessionsController : Controller, IPossessionsController
    {
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IPresenterFactory<IScrollPanelPresenter> _scrollPanelFactory;
        private readonly IPresenterFactory<IQualityPreviewPresenter> _qualityPreviewFactory;
        private readonly IPresenterFactory<IPossessionsPresenter> _possessionsPresenterFactory;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IPresenterFactory<IThingPossessionPresenter> _thingPosFactory;
        private readonly IPresenterFactory<IQualityCategoryPresenter> _qualityCatFactory;

        /// <summary>
        /// Decides which branch Toggle takes. Set in Show and cleared in Hide.
        /// </summary>
        private bool _currentlyOpen;
        private IScrollPanelPresenter _scrollPanelPresenter;

        /// <summary>
        /// Expanded state per displayed group name. It lives as long as the controller, so a
        /// group's open or closed state survives closing and reopening the panel. Groups seen for
        /// the first time start collapsed.
        /// </summary>
        private Dictionary<string, bool> _toggledGroups;

        public PossessionsController(
            IGameState gameState,
            ICharacterService characterService,
            IPresenterFactory<IScrollPanelPresenter> scrollPanelFactory,
            IPresenterFactory<IQualityPreviewPresenter> qualityPreviewFactory,
            IPresenterFactory<IPossessionsPresenter> possessionsPresenterFactory,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IPresenterFactory<IThingPossessionPresenter> thingPosFactory,
            IPresenterFactory<IQualityCategoryPresenter> qualityCatFactory)
        {
            _gameState = gameState;
            _characterService = characterService;
            _scrollPanelFactory = scrollPanelFactory;
            _qualityPreviewFactory = qualityPreviewFactory;
            _possessionsPresenterFactory = possessionsPresenterFactory;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _thingPosFactory = thingPosFactory;
            _qualityCatFactory = qualityCatFactory;

            _toggledGroups = new Dictionary<string, bool>();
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
            // The game is paused before the panel is built. Hide undoes this only when no other
            // panel is left.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _currentlyOpen = true;
            SetUpScrollPanel();

            var posPresenter = _possessionsPresenterFactory.Create(_scrollPanelPresenter.GetContent());

            // Currency is the effective level of the Sovereigns quality on the current character.
            var currency = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            posPresenter.SetCurrency(currency);

            var possessions = _characterService.GetPossessionsForCategory(Category.Curiosity);
            // Grouping ignores case, and groups are sorted by the lower-cased key. For example,
            // items tagged "Weapons" and "weapons" fall into one group keyed "weapons".
            var orderedPossessions = possessions.GroupBy(x => x.QualityGroup.ToLower()).OrderBy(y => y.Key);

            foreach (var group in orderedPossessions)
            {
                // The displayed name is "Misc" for the default tag. Otherwise it is the original
                // spelling from the group's first item, so in the example above the header reads
                // whichever spelling came first.
                string groupName = group.Key == Constants.PresentationConstants.DEFAULT_QUALITY_GROUP_TAG
                    ? "Misc"
                    : group.FirstOrDefault().QualityGroup;

                // The first time a group name is seen, it is recorded as collapsed.
                if (!_toggledGroups.ContainsKey(groupName))
                {
                    _toggledGroups.Add(groupName, false);
                }

                var cat = _qualityCatFactory.Create(posPresenter.CategoryContainer);
                cat.Init(groupName, _toggledGroups[groupName]);
                // Each header click goes to ToggleGroup for its own category presenter.
                cat.OnClickHeader.Subscribe(x => { ToggleGroup(cat); });

                foreach (var possession in group)
                {
                    // Each possession is added twice: a preview in PreviewGrid and a full
                    // presenter in ExpandedGrid.
                    var piece = _qualityPreviewFactory.Create(cat.PreviewGrid);
                    piece.Init(possession);

                    var expandedPiece = _thingPosFactory.Create(cat.ExpandedGrid);
                    expandedPiece.Init(possession, false);
                }
            }
        }

        private void ToggleGroup(IQualityCategoryPresenter presenter)
        {
            presenter.Toggle();
            // Records the presenter's state after toggling, under presenter.Name, so Show can read
            // it back by group name next time.
            _toggledGroups[presenter.Name] = presenter.Expanded;
        }

        private void SetUpScrollPanel()
        {
            // GetCorrectPanel returns a pair. Its Value is the parent for the new scroll panel,
            // and its Key is the slot under which Director registers the panel.
            var correctPanel = Director.GetCorrectPanel();

            _scrollPanelPresenter = _scrollPanelFactory.Create(correctPanel.Value);
            _scrollPanelPresenter.Title = "Possessions";
            // The close button goes through Hide, so it gets the same slot clearing and unpause
            // check as Toggle.
            _scrollPanelPresenter.OnCloseClick.Subscribe(x => { Hide(); });

            Director.SetPanel(_scrollPanelPresenter, correctPanel.Key);
        }

        private void Hide()
        {
            // The slot is released before the presenter is destroyed, using the location the
            // presenter reports.
            Director.ClearPanel(_scrollPanelPresenter.CurrentLocation);
            _scrollPanelPresenter.Destroy();
            _currentlyOpen = false;

            // For example, with Profile also open, closing Possessions leaves a panel registered,
            // so the game stays paused.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }
    }
}
