/*
 * Builds and runs a full-screen character progression panel that pauses the game while it is open.
 * Show creates the panel, fills in the base stats and one row per level, with each row being
 * either an owned facet, an open slot or a locked slot. When the character has unspent levels,
 * Show also lists the facet branches the character can pick. Picking a branch opens a modal of
 * twist variants, each showing the effects of the base and twist events merged together. Choosing
 * a twist spends a level, applies the effects through the storylet service and rebuilds the panel
 * from the character's new state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Enums;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen;
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using Galdelio.Game.Data;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    
    // ReSharper disable once ClassNeverInstantiated.Global
    // ReSharper disable once InconsistentNaming
    public class CharacterProgressionController : Controller, ICharacterProgressionController
    {
        /// <summary>
        /// Supplies the paused flag, which Show sets and Hide clears.
        /// </summary>
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;

        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IPresenterFactory<IFullscreenPanelPresenter> _fullscreenFactory;
        private readonly IPresenterFactory<ICharacterProgressionPresenter> _charProgPresenterFactory;
        private readonly IPresenterFactory<ICharacterFacetsPresenter> _facetPresenterFactory;
        private readonly IPresenterFactory<IAvailableFacetPresenter> _availableFacetPresenterFactory;
        private readonly IPresenterFactory<IFacetTwistPresenter> _twistFacetPresenterFactory;
        private readonly IPresenterFactory<IFacetChoicePresenter> _facetChoicePresenterFactory;
        private readonly IPresenterFactory<IHighwayEffectPresenter> _highwayQualityPresenterFactory;
        private readonly IPresenterFactory<IFacetQualityEffectPresenter> _facetQualityPresenterFactory;
        /// <summary>
        /// Resolves highway icons for the available facet rows and for the highway effect entries
        /// in the twist modal.
        /// </summary>
        private readonly IWellKnownSpriteProvider _spriteProvider;

        private readonly IStoryletService _storyletService;
        private readonly IStoryFormatter _formatter;
        private readonly IEventRepository _eventRepository;
        private readonly IConfiguration _config;

        /// <summary>
        /// Holds the main progression presenter created in Show; UpdateCharProgPanel and the
        /// Recreate methods rebuild content inside it.
        /// </summary>
        private ICharacterProgressionPresenter _characterProgressPresenter;
        /// <summary>
        /// Collects every level-row presenter. Show replaces it with a new list, and
        /// SetupOwnedFacets adds to it.
        /// </summary>
        private List<ICharacterFacetsPresenter> _facetPresenters;

        /// <summary>
        /// Tells Toggle which way to go; only Show sets it to true and only Hide sets it back to
        /// false.
        /// </summary>
        private bool _currentlyDisplayed;

        /// <summary>
        /// Outer full-screen panel whose Container parents the progression presenter; Hide destroys
        /// it.
        /// </summary>
        private IFullscreenPanelPresenter _scrollPanelPresenter;
        /// <summary>
        /// Quality effects carrying this tag are left out of the twist modal's effect lists.
        /// </summary>
        private const string FACET_TAG = "Facets";

        // ReSharper disable once InconsistentNaming
        private const int STORYLET_ID = 271312;


        /// <summary>
        /// Receives all collaborators by injection and only stores them; no presenters exist until
        /// Show runs.
        /// </summary>
        public CharacterProgressionController(
            IGameState gameState,
            ICharacterService charService,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IPresenterFactory<IMenuButtonPresenter> buttonFactory,
            IPresenterFactory<IFullscreenPanelPresenter> fullscreenFactory,
            IPresenterFactory<ICharacterProgressionPresenter> charProgPanelFactory,
            IPresenterFactory<ICharacterFacetsPresenter> facetFactory,
            IPresenterFactory<IAvailableFacetPresenter> availableFacetPresenterFactory,
            IPresenterFactory<IFacetTwistPresenter> twistFacetPresenterFactory,
            IPresenterFactory<IFacetChoicePresenter> facetChoicePresenterFactory,
            IEventRepository eventRepository,
            IWellKnownSpriteProvider spriteProvider,
            IPresenterFactory<IHighwayEffectPresenter> highwayQualityPresenterFactory,
            IPresenterFactory<IFacetQualityEffectPresenter> facetQualityPresenterFactory,
            IConfiguration config, 
            IStoryFormatter formatter,
            IStoryletService storyletService)
        {
            _gameState = gameState;
            _characterService = charService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _buttonFactory = buttonFactory;
            _fullscreenFactory = fullscreenFactory;
            _charProgPresenterFactory = charProgPanelFactory;
            _facetPresenterFactory = facetFactory;
            _availableFacetPresenterFactory = availableFacetPresenterFactory;
            _facetChoicePresenterFactory = facetChoicePresenterFactory;
            _twistFacetPresenterFactory = twistFacetPresenterFactory;
            _highwayQualityPresenterFactory = highwayQualityPresenterFactory;
            _facetQualityPresenterFactory = facetQualityPresenterFactory;
            _storyletService = storyletService;
            _spriteProvider = spriteProvider;
            _formatter = formatter;
            _eventRepository = eventRepository;
            _config = config;
        }

        /// <summary>
        /// Opens or closes the panel depending on whether Show has already run without a later
        /// Hide.
        /// </summary>
        public void Toggle()
        {
            if (_currentlyDisplayed)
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
            // Read once here, so every value Show displays comes from the same character snapshot.
            var currentCharacter = _characterService.CurrentCharacter;
            _facetPresenters = new List<ICharacterFacetsPresenter>();
            // ForceNotify makes subscribers hear the pause even when the flag is already true.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _currentlyDisplayed = true;

            // Must run before the progression presenter is created, because that presenter is
            // parented to this panel's Container.
            SetUpScrollPanel();

            // Level is how many levels have been earned and LevelSpend is how many have been used
            // on facets; their gap is the number of choices still open.
            var currentLevel = currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());
            var spentLevel = currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.LevelSpend());
            
            var charProgressPresenter = _charProgPresenterFactory.Create(_scrollPanelPresenter.Container, string.Empty);
            _characterProgressPresenter = charProgressPresenter;
            charProgressPresenter.Init(_wellKnownQualityProvider,
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Iron()),
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Mirrors()),
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Veils()),
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hearts())
                );

            var buttonPresenter = _buttonFactory.Create(charProgressPresenter.FooterButton, string.Empty);
            // Fades the outer panel first and passes Hide as the callback, so unpausing and the
            // state reset happen after the fade.
            buttonPresenter.WhenClickButton.Subscribe(x =>
            {
                _scrollPanelPresenter.FadeAndDestroy(Hide);
            });
            buttonPresenter.ButtonText = "Close";

            SetupOwnedFacets(charProgressPresenter, currentLevel);
            // Available facets are listed only while earned levels exceed spent ones; with level 3
            // and 3 spent, the section stays empty.
            if (spentLevel < currentLevel)
            {
                SetupAvailableFacets(charProgressPresenter);
            }
        }
        
        /// <summary>
        /// Refreshes the screen after a facet choice by reading the current character again,
        /// updating the four stats and rebuilding both facet lists.
        /// </summary>
        private void UpdateCharProgPanel()
        {
            var character = _characterService.CurrentCharacter;
            _characterProgressPresenter.UpdateBaseStats(character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Iron()),
                character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Mirrors()),
                character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Veils()),
                character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hearts()));

            RecreateOwnedFacets();
            RecreateAvailableFacets();
        }

        private void SetUpScrollPanel()
        {
            _scrollPanelPresenter = _fullscreenFactory.Create(Director.Creation, string.Empty);
        }

        /// <summary>
        /// Lays out one row per level up to MaxPlayerLevel: owned facets first, then open slots up
        /// to the current level, then locked slots. For example, with 1 owned facet, level 3 and a
        /// maximum of 5, it creates the owned row, open slots 2 and 3, and locked slots 4 and 5.
        /// </summary>
        private void SetupOwnedFacets(ICharacterProgressionPresenter presenter, int currentLevel)
        {
            var currentFacets = _characterService.GetCharacterFacets();
            var filledItems = 0;
            // A null facet collection is treated like an empty one, so every slot up to the
            // current level shows as open.
            if (currentFacets != null)
            {
                foreach (var possession in currentFacets)
                {
                    var facetPresenter = _facetPresenterFactory.Create(presenter.ChosenFacetsContent, string.Empty);
                    facetPresenter.Init(possession);
                    _facetPresenters.Add(facetPresenter);
                }
                if (currentFacets.Any())
                {
                    filledItems = currentFacets.Count();
                }
            }

            // Slot numbers are 1-based, hence i + 1. If the owned facets already reach or exceed
            // currentLevel, no open slots are added.
            for (var i = filledItems; i < currentLevel; i++)
            {
                var facetPresenter = _facetPresenterFactory.Create(presenter.ChosenFacetsContent, string.Empty);
                facetPresenter.Init(i + 1, true);
                _facetPresenters.Add(facetPresenter);
            }

            // Starts at currentLevel + 1 and runs up to MaxPlayerLevel inclusive. At the maximum
            // level, no locked rows appear.
            for (var i = currentLevel + 1; i < _config.MaxPlayerLevel + 1; i++)
            {
                var facetPresenter = _facetPresenterFactory.Create(presenter.ChosenFacetsContent, string.Empty);
                facetPresenter.Init(i, false);
                _facetPresenters.Add(facetPresenter);
            }
        }

        /// <summary>
        /// Destroys every child under the chosen-facets container and builds the rows again from
        /// the current level and facets.
        /// </summary>
        private void RecreateOwnedFacets()
        {
            var currentLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());
            // Enumerating a Transform yields its children. The list is built with ToList first so
            // the hierarchy is not enumerated while the objects are being destroyed.
            var facetsToDestroy = _characterProgressPresenter.ChosenFacetsContent.Cast<Transform>()
                .Select(child => child.gameObject).ToList();
            _characterProgressPresenter.DestroyFacetObjects(facetsToDestroy);   
            SetupOwnedFacets(_characterProgressPresenter, currentLevel);
        }

        /// <summary>
        /// Clears the available-facet container, then repopulates it only when levels remain
        /// unspent. After the last level is spent, the section stays empty.
        /// </summary>
        private void RecreateAvailableFacets()
        {
            var currentLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());
            var spentLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.LevelSpend());
            var facetsToDestroy = _characterProgressPresenter.AvailableFacetContent.Cast<Transform>()
                .Select(child => child.gameObject).ToList();
            _characterProgressPresenter.DestroyFacetObjects(facetsToDestroy);
            if (spentLevel < currentLevel)
            {
                SetupAvailableFacets(_characterProgressPresenter);
            }
        }

        /// <summary>
        /// Lists the branches of the facet storylet that the repository reports as open to the
        /// current character. Each row shows the name of the first highway quality in the branch's
        /// default event, plus up to two highway names from its twists.
        /// </summary>
        private void SetupAvailableFacets(ICharacterProgressionPresenter presenter)
        {
            var eventBranches = _eventRepository.GetAvailableBranchesGivenCharacterAndRootEventId(STORYLET_ID, _characterService.CurrentCharacter);
            if (eventBranches != null)
            {
                // Branches without a default event are removed, since every row builds an
                // EventPresentation from that event.
                var branches = ReturnValidBranches(eventBranches);
                if (branches.Any())
                {
                    foreach (var branch in branches)
                    {
                        var newAvailableFacetPresenter = _availableFacetPresenterFactory.Create(presenter.AvailableFacetContent, string.Empty);

                        var newBranchPres = new BranchPresentation(branch,
                            _characterService.CurrentCharacter, _formatter);
                        var newEventPresentation = new EventPresentation(branch.DefaultEvent,
                            _characterService.CurrentCharacter, _formatter, false);

                        // Only the first highway effect is shown on the row; if the event has
                        // none, the label stays an empty string.
                        var mainHighway = newEventPresentation.QualityFacetEffects.FirstOrDefault(x => _wellKnownQualityProvider.IsHighwayQuality(x.QualityId));
                        var highwayResult = string.Empty;
                        if (mainHighway != null)
                        {
                            highwayResult = mainHighway.QualityName;
                        }

                        // Always returns two entries, so indexing 0 and 1 below cannot go out of
                        // range.
                        var firstIcons = FetchHighWayIconNames(newBranchPres, branch);

                        // Opens the twist modal for this row's branch, using the presentations
                        // built for it here.
                        newAvailableFacetPresenter.ViewFacet.Subscribe(x =>
                        {
                            DisplayFacetChoice(newBranchPres, newEventPresentation);
                        });

                        newAvailableFacetPresenter.Init(newBranchPres, highwayResult, firstIcons[0],
                            firstIcons[1], _spriteProvider);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only branches that have a default event. The Where is deferred, so it runs again
        /// each time the result is enumerated.
        /// </summary>
        public IEnumerable<Branch> ReturnValidBranches(IEnumerable<Branch> eventBranches)
        {
            return eventBranches.Where(x => x.DefaultEvent != null);
        }

        /// <summary>
        /// Opens a modal for one facet branch and fills it with one option per twist branch. Each
        /// option shows the base event's effects merged with that twist's effects.
        /// </summary>
        private void DisplayFacetChoice(BranchPresentation branchPres, EventPresentation eventPres)
        {
            var facetChoice = _facetChoicePresenterFactory.Create(Director.Modal, string.Empty);
            facetChoice.Initialize(branchPres, eventPres);

            // The modal closes on its own, without touching the main panel or the paused flag.
            facetChoice.OnCloseClick.Subscribe(
                x => { facetChoice.FadeAndDestroy(facetChoice.Destroy); });

            var twistBranches = _eventRepository.GetFacetTwistBranches(branchPres.RootEventId, branchPres.Id, _characterService.CurrentCharacter);

            foreach (var twistBranch in twistBranches)
            {
                var twistBranchPres = new BranchPresentation(twistBranch, _characterService.CurrentCharacter, _formatter);
                var twistChoice = _twistFacetPresenterFactory.Create(facetChoice.BranchesContainer, string.Empty);
                var twistEventPres = new EventPresentation(twistBranch.DefaultEvent, _characterService.CurrentCharacter, _formatter, false);
                // The base branch id and the twist id are captured per option, so whichever twist
                // is chosen, both ids reach ProcessFacetChoice.
                twistChoice.ChooseFacet.Subscribe(x => { ProcessFacetChoice(facetChoice, branchPres.Id, twistBranch.Id); });

                // Each twist gets a freshly filtered list of the base effects from ToList. This
                // matters because SetupTwistChoice removes entries from the list it receives.
                SetupTwistChoice(twistChoice, twistBranchPres,
                    eventPres.QualityFacetEffects.Where(x => x.Tag != FACET_TAG).ToList(),
                    twistEventPres.QualityFacetEffects.Where(x => x.Tag != FACET_TAG).ToList());
            }        
        }

        /// <summary>
        /// Merges the base and twist effects by quality name and adds each merged effect to the
        /// highway container or the requirement container. For example, a base effect of X +1 and
        /// twist effects of X +2 and Y +1 produce X +3 and Y +1, with no duplicate X.
        /// </summary>
        private void SetupTwistChoice(IFacetTwistPresenter twistChoice, BranchPresentation twistBPres,
            List<QFacetEffectsPresentation> resultEventQEffects, List<QFacetEffectsPresentation> twistResultEventQEffects)
        {
            twistChoice.Initialize(twistBPres);

            foreach (var qEffect in twistResultEventQEffects)
            {
                var sameResult =
                    resultEventQEffects.FirstOrDefault(x => x.QualityName == qEffect.QualityName);
                if (sameResult != null)
                {
                    // The twist entry's level is changed in place. The matching base entry is then
                    // removed from the base list so that quality is not displayed twice.
                    qEffect.EffectLevel += sameResult.EffectLevel;
                    resultEventQEffects.Remove(sameResult);
                }
            }
            var allQualityEffects = new List<QFacetEffectsPresentation>();
            allQualityEffects.AddRange(resultEventQEffects);
            allQualityEffects.AddRange(twistResultEventQEffects);

            // Base-only effects come first, followed by the twist effects, including any merged
            // ones.
            foreach (var qEffect in allQualityEffects)
            {
                if (_wellKnownQualityProvider.IsHighwayQuality(qEffect.QualityId))
                {
                    var highway = _highwayQualityPresenterFactory.Create(twistChoice.HighwayEffectsContainer, string.Empty);
                    highway.Init(qEffect.QualityName, qEffect.Tooltip, qEffect.EffectLevel, _spriteProvider);
                }
                else
                {
                    var requirement = _facetQualityPresenterFactory.Create(twistChoice.RequirementContainer, string.Empty);
                    requirement.Init(qEffect.ImageName, qEffect.QualityName, qEffect.Tooltip, qEffect.EffectLevel,
                        qEffect.SetTo);
                }
            }
        }

        /// <summary>
        /// Commits a choice. It spends one level, applies the effects of the branch and twist
        /// through the storylet service, closes the modal and redraws the panel.
        /// </summary>
        private void ProcessFacetChoice(IFacetChoicePresenter facetPresenter, int branchId, int twistBranchId)
        {
            // This runs before UpdateCharProgPanel so the rebuild sees the new spent level and
            // hides the available facets once none remain.
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.LevelSpend(), 1);
            _storyletService.ApplyFacetQEffects(STORYLET_ID, branchId, twistBranchId);
            facetPresenter.FadeAndDestroy(facetPresenter.Destroy);
            UpdateCharProgPanel();
        }

        /// <summary>
        /// Destroys the outer panel, which holds all the content built in Show, then clears the
        /// open flag and unpauses the game.
        /// </summary>
        private void Hide()
        {
            _scrollPanelPresenter.Destroy();
            _currentlyDisplayed = false;
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }

        /// <summary>
        /// Gathers the names of the first two highway qualities found across the twist branches'
        /// default events, in order. Unused slots stay as empty strings.
        /// </summary>
        private List<string> FetchHighWayIconNames(BranchPresentation newBranchPres, Branch branch)
        {
            var potentialTwistBranches = _eventRepository.GetFacetTwistBranches(newBranchPres.RootEventId, newBranchPres.Id, _characterService.CurrentCharacter);
            List<string> icons = new List<string>();
            icons.Add(string.Empty);
            icons.Add(string.Empty);
            // With no twist branches, both icon slots come back empty.
            if (potentialTwistBranches == null)
            {
                return icons;
            }
            var count = 0;
            foreach (var potentialBranch in potentialTwistBranches)
            {
                EventPresentation eventPresentation = new EventPresentation(potentialBranch.DefaultEvent,
                    _characterService.CurrentCharacter, _formatter, false);
                foreach (var qEffect in eventPresentation.QualityFacetEffects)
                {
                    if (_wellKnownQualityProvider.IsHighwayQuality(qEffect.QualityId))
                    {
                        // A third highway effect ends the search early, since only two slots
                        // exist.
                        if (count >= 2)
                        {
                            return icons;
                        }
                        icons[count] = qEffect.QualityName;
                        count++;
                    }
                }
            }
            return icons;
        }
    }
}
