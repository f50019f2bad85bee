/*
 * Shows the current character's profile in a scroll panel placed by Director. The panel holds the
 * name, the Iron, Hearts, Mirrors and Veils qualities, and MajorLateral qualities grouped into
 * collapsible categories. When any MinorLateral qualities exist, they are gathered into one extra
 * "Peculiarities" category. Show pauses the game and registers the panel with Director. Hide
 * clears it and unpauses only when no panels remain. Each category's expanded state is remembered
 * by name for the controller's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataDefinitions;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Profile;
using UniRx;
using UnityEngine;
using Constants = Galdelio.Assets.Code.Priderel.Presentation.Constants;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class ProfileController : Controller, IProfileController
    {
        
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IPresenterFactory<IScrollPanelPresenter> _scrollPanelFactory;
        private readonly IPresenterFactory<IProfilePresenter> _profilePresenterFactory;
        private readonly IPresenterFactory<IStatusQualityCategoryPresenter> _statusCategoryFactory;
        private readonly IPresenterFactory<IQualityPreviewPresenter> _qualityPreviewFactory;
        private readonly IPresenterFactory<IStatusWithWords> _statusWithWordsFactory;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;

        /// <summary>
        /// Decides which branch Toggle takes. Set in Show and cleared in Hide.
        /// </summary>
        private bool _currentlyOpen;
        private IScrollPanelPresenter _scrollPanelPresenter;

        /// <summary>
        /// Remembered expanded state per category name, shared by the grouped categories and the
        /// Peculiarities category. A grouped category displayed as "Peculiarities" would therefore
        /// share that entry. New names start collapsed.
        /// </summary>
        private Dictionary<string, bool> _toggledGroups;
        /// <summary>
        /// Header and dictionary key for the single MinorLateral category.
        /// </summary>
        private static string GeneralCategory = "Peculiarities";

        public ProfileController(
            IGameState gameState,
            ICharacterService characterService,
            IPresenterFactory<IScrollPanelPresenter> scrollPanelFactory,
            IPresenterFactory<IProfilePresenter> profilePresenterFactory,
            IPresenterFactory<IStatusQualityCategoryPresenter> statusCategoryFactory,
            IPresenterFactory<IQualityPreviewPresenter> qualityPreviewFactory,
            IPresenterFactory<IStatusWithWords> statusWithWordsFactory,
            IWellKnownQualityProvider wellKnownQualityProvider)
        {
            _gameState = gameState;
            _characterService = characterService;
            _scrollPanelFactory = scrollPanelFactory;
            _profilePresenterFactory = profilePresenterFactory;
            _statusCategoryFactory = statusCategoryFactory;
            _qualityPreviewFactory = qualityPreviewFactory;
            _statusWithWordsFactory = statusWithWordsFactory;
            _wellKnownQualityProvider = wellKnownQualityProvider;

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
            // Pausing comes first. Hide reverses it only when Director has no panels left.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _currentlyOpen = true;
            SetUpScrollPanel();

            var profilePresenter = _profilePresenterFactory.Create(_scrollPanelPresenter.GetContent());

            // The second argument is passed as null. The four qualities are looked up through the
            // character service by well-known quality, in the order Iron, Hearts, Mirrors, Veils.
            profilePresenter.Init(_characterService.CurrentCharacter.Name, null,
                _characterService.GetQuality(_wellKnownQualityProvider.Iron()), 
                _characterService.GetQuality(_wellKnownQualityProvider.Hearts()),
                _characterService.GetQuality(_wellKnownQualityProvider.Mirrors()), 
                _characterService.GetQuality(_wellKnownQualityProvider.Veils()));

            var possessions = _characterService.GetPossessionsForCategory(Category.MajorLateral);
            // Groups are formed from the lower-cased QualityGroup and sorted by it. Case variants
            // therefore merge into one category, placed in alphabetical order of the lower-cased
            // name.
            var orderedPossessions = possessions.GroupBy(x => x.QualityGroup.ToLower()).OrderBy(y => y.Key);

            foreach (var group in orderedPossessions)
            {
                // First() cannot throw here because GroupBy never yields an empty group. The
                // header keeps the first item's original spelling, or shows "Misc" for the default
                // tag.
                string groupName = group.Key == Constants.PresentationConstants.DEFAULT_QUALITY_GROUP_TAG
                    ? "Misc"
                    : group.First().QualityGroup;

                // The first time a name is seen, it is recorded as collapsed, so the indexer on
                // the next line always finds a key.
                if (!_toggledGroups.ContainsKey(groupName))
                {
                    _toggledGroups.Add(groupName, false);
                }

                var cat = _statusCategoryFactory.Create(profilePresenter.CategoriesContainer);
                cat.Init(groupName, _toggledGroups[groupName]);
                cat.OnClickHeader.Subscribe(x => { ToggleGroup(cat); });

                foreach (var possession in group)
                {
                    var piece = _qualityPreviewFactory.Create(cat.PreviewGrid);
                    piece.Init(possession);

                    // Each quality gets a preview in PreviewGrid and a status-with-words presenter
                    // in ExpandedGrid.
                    var expandedPiece = _statusWithWordsFactory.Create(cat.ExpandedGrid);
                    expandedPiece.Setup(possession);
                }
            }

            // MinorLateral qualities are not grouped. They all go into one category appended after
            // the grouped ones, and no category is created when the list is empty.
            var perceived = _characterService.GetPossessionsForCategory(Category.MinorLateral);
            if (perceived.Any())
            {
                //create category
                if (!_toggledGroups.ContainsKey(GeneralCategory))
                {
                    _toggledGroups.Add(GeneralCategory, false);
                }

                var percCat = _statusCategoryFactory.Create(profilePresenter.CategoriesContainer);
                percCat.Init(GeneralCategory, _toggledGroups[GeneralCategory]);
                // Toggles through the same dictionary as the grouped categories, keyed by
                // GeneralCategory.
                percCat.OnClickHeader.Subscribe(x => { ToggleGroup(percCat); });

                foreach (var piece in perceived)
                {
                    var previewPiece = _qualityPreviewFactory.Create(percCat.PreviewGrid);
                    previewPiece.Init(piece);

                    var expandedPiece = _statusWithWordsFactory.Create(percCat.ExpandedGrid);
                    expandedPiece.Setup(piece);
                }
            }
        }

        private void ToggleGroup(IStatusQualityCategoryPresenter presenter)
        {
            presenter.Toggle();
            // Stores the state after toggling under presenter.Name, so the next Show restores it.
            _toggledGroups[presenter.Name] = presenter.Expanded;
        }

        private void SetUpScrollPanel()
        {
            // The pair's Value is the parent for the new panel, and its Key is the slot Director
            // records it under. Unlike the Possessions panel, no title is set here.
            var correctPanel = Director.GetCorrectPanel();

            _scrollPanelPresenter = _scrollPanelFactory.Create(correctPanel.Value);
            // Closing by button goes through Hide, so the slot is cleared and the unpause check
            // runs.
            _scrollPanelPresenter.OnCloseClick.Subscribe(x => { Hide(); });

            Director.SetPanel(_scrollPanelPresenter, correctPanel.Key);
        }

        private void Hide()
        {
            Director.ClearPanel(_scrollPanelPresenter.CurrentLocation);
            _scrollPanelPresenter.Destroy();
            _currentlyOpen = false;
            
            // A second open panel keeps the game paused. Only closing the last one sets GamePaused
            // to false.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }
    }
}
