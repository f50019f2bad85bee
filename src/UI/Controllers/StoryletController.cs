  /*
   * Runs the storylet screen: a primary scroll panel of event content beside a secondary art
   * panel, rebuilt on each move between the list of available storylets, an event with its
   * branches, twists, linked events and result screens. Quality-level changes on the character
   * observable recount the available storylets on a notifier and force entry into a must event
   * when the service reports one. The lazily built panels, the notifier and the single footer
   * button are shared by every screen, which destroys and recreates them. The CannotChangeStorylet
   * flag locks the player into an event. InitController must run before the other calls, and
   * returning to the title screen undoes its setup.
   */
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using Priderel.Core;
  using Priderel.Core.Result;
  using Priderel.Interfaces.Enums;
  using Priderel.Interfaces.PresentationInterfaces;
  using Priderel.Presentation.PresentationData;
  using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
  using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
  using Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets;
  using Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen;
  using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
  using Galdelio.Assets.Code.Galdelio.Utilities;
  using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
  using Galdelio.Assets.Code.Galdelio.Game.Services;
  using UnityEngine;
  using Object = UnityEngine.Object;
  using Priderel.Core.QAssoc;
  using Galdelio.Game.Data;
  using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
  using UniRx;
  using Debug = UnityEngine.Debug;
  using Time = UnityEngine.Time;

  namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
  {
    /// <summary>
    /// Presenter fields are set back to null whenever their panel is cleared, and the properties
    /// below rebuild them on the next access, so code reads panels through the properties rather
    /// than the fields.
    /// </summary>
    public class StoryletController : Controller, IStoryletController
    {
        private readonly IPresenterFactory<INotifierPresenter> _notificationPresenterFactory;
        private readonly IPresenterFactory<IScrollPanelPresenter> _panelFactory;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        /// <summary>
        /// Null after ClearPanel, DisposePresenter or DisposePresenterForTitleScreen; StoryletPanel
        /// recreates it through CreatePanel.
        /// </summary>
        private IScrollPanelPresenter _storyletPanel;
        private IArtPanelPresenter _artPanel;
        private readonly IGameState _gameState;
        private readonly IStoryletService _storyletService;
        private readonly IPresenterFactory<IStoryletAvailablePresenter> _storyletAvailableFactory;
        private readonly IPresenterFactory<IEventPreviewPresenter> _eventPreviewFactory;
        private readonly ICharacterObservable _characterObservable;
        private readonly ICharacterService _characterService;
        private readonly IPresenterFactory<IStoryletEndPresenter> _storyletEndFactory;
        private readonly IPresenterFactory<IStoryletInPresenter> _storyletInFactory;
        private readonly IPresenterFactory<IBranchPresenter> _branchFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        /// <summary>
        /// At most one footer button exists at a time; ClearFooterButton destroys it before each
        /// screen creates another.
        /// </summary>
        private IMenuButtonPresenter _footerButton;
        public IScrollPanelPresenter StoryletPanel
        {
            get
            {
                // CreatePanel also builds the art panel when that is null and pauses the game, so
                // reading this property can have those side effects.
                if (_storyletPanel == null)
                {
                    CreatePanel();
                }

                return _storyletPanel;
            }
        }
        
        /// <summary>
        /// Subscription made in Init and disposed in DisposePresenterForTitleScreen, which
        /// therefore needs Init to have run first.
        /// </summary>
        private IDisposable _storyletCheckDisposable;

        public IArtPanelPresenter ArtworkPanel
        {
            get
            {
                if (_artPanel == null)
                {
                    CreatePanel();
                }

                return _artPanel;
            }
        }
        
        private INotifierPresenter _storyletNotification;

        public StoryletController (IStoryletService storyletService,
            IPresenterFactory<IStoryletAvailablePresenter> storyletAvailableFactory,
            IPresenterFactory<IEventPreviewPresenter> eventPreviewFactory,         
            IPresenterFactory<IStoryletEndPresenter> storyletEndFactory,         
            IPresenterFactory<IStoryletInPresenter> storyletInFactory,         
            IPresenterFactory<IBranchPresenter> branchFactory,         
            IPresenterFactory<IMenuButtonPresenter> buttonFactory,
            IPresenterFactory<INotifierPresenter> notificationPresenterFactory,
            IPresenterFactory<IScrollPanelPresenter> panelFactory, 
            IPresenterFactory<IArtPanelPresenter> artworkFactory,
            IGameState gameState, ICharacterObservable characterObservable, ICharacterService characterService)
        {
            _storyletService = storyletService;
            _storyletAvailableFactory = storyletAvailableFactory;
            _eventPreviewFactory = eventPreviewFactory;
            _storyletEndFactory = storyletEndFactory;
            _storyletInFactory = storyletInFactory;
            _branchFactory = branchFactory;
            _buttonFactory = buttonFactory;
            _notificationPresenterFactory = notificationPresenterFactory;
            _panelFactory = panelFactory;
            _artworkFactory = artworkFactory;
            _gameState = gameState;
            _characterObservable = characterObservable;
            _characterService = characterService;
        }

        public void InitController()
        {
            Init();
        }

        private void Init()
        {
            // Reading StoryletNotification here creates the notifier and binds its Disabled flag
            // to CannotChangeStorylet before the click handler is attached.
            _storyletCheckDisposable = _characterObservable.WhenQualityLevelChange.Subscribe(CheckForStorylets);
            StoryletNotification.SetOnClick(AvailableStorylets);

            _gameState.ReturningToTitleScreen.BindSingleTrigger(()=> DisposePresenterForTitleScreen());
        }
        public void StoryletCheck()
        {
            // CheckForStorylets never reads its argument; the first possessed quality only fills
            // the parameter, and FirstOrDefault gives null on an empty list without harm.
            CheckForStorylets(_characterService.CurrentCharacter.QualitiesPossessedList.FirstOrDefault());
        }

        public void CheckForStartingEvent()
        {
            // A character placed at an event is only forced into it when its urgency is Must;
            // either way the placement flag is cleared.
            if (_characterService.CurrentCharacter.AtEvent != null)
            {
                if (_characterService.CurrentCharacter.AtEvent.Urgency == Urgency.Must)
                {
                    // The id is copied before AtEvent is set to null, because GoToStartingEvent
                    // needs it afterwards.
                    int startingEventId = _characterService.CurrentCharacter.AtEvent.Id;
                    _characterService.CurrentCharacter.AtEvent = null;
                    _gameState.CannotChangeStorylet.SetValueAndForceNotify(true);
                    GoToStartingEvent(startingEventId);
                }
                    
                // Cleared after GoToStartingEvent starts its crossfade, so it is cleared on both
                // the Must and non-Must paths.
                _characterService.CurrentCharacter.PlayerAwaitingPlacement = false;
            }
            else
            {
                // Must be cleared before the call below, since CheckForStorylets returns at once
                // while the flag is true.
                _characterService.CurrentCharacter.PlayerAwaitingPlacement = false;
                CheckForStorylets(_characterService.CurrentCharacter.QualitiesPossessedList.FirstOrDefault());
            }
        }

        public void UpdateStoryletNotifierNumber()
        {
            GaldelioCharacter theChar = _characterService.CurrentCharacter;
            // The count is taken for the character's setting and current area.
            StoryletNotification.UpdateNumber(_storyletService.GetStoryletsAvailableCount(theChar.Setting, theChar.CurrentArea));
        }

        private void CheckForStorylets(CharacterQPossession characterQPossession)
        { 
            GaldelioCharacter theChar = _characterService.CurrentCharacter;
            // Leaves the notifier and the must-event check alone until CheckForStartingEvent has
            // cleared the placement flag.
            if (_characterService.CurrentCharacter.PlayerAwaitingPlacement) return;
            // While docked the notifier is hidden rather than updated, but the must-event check
            // below still runs.
            if (_gameState.IsDocked) StoryletNotification.Hide();
            else StoryletNotification.UpdateNumber(_storyletService.GetStoryletsAvailableCount(theChar.Setting, theChar.CurrentArea));
            
            // A successful result locks the storylet choice and enters the must event straight
            // away.
            Result<EventPresentation> eventResult = _storyletService.CheckForMustEvent();
            if (eventResult.IsSuccess)
            {
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(true);
                GoToIn(eventResult.Content.Id);
            }
        }

        public void GoToDiscoveryMustEvent(int storyletId)
        { 
            // The service resolves the storylet id into an event, and that event's id is what
            // GoToIn begins.
            Result<EventPresentation> eventResult = _storyletService.ReturnForceSuccess(storyletId);
            if (eventResult.IsSuccess)
            {
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(true);
                GoToIn(eventResult.Content.Id);
            }
        }      
        
        public void GoToStartingEvent(int storyletId)
        {
            // Unlike GoToDiscoveryMustEvent this does not lock the choice; CheckForStartingEvent
            // sets CannotChangeStorylet itself before calling here.
            Result<EventPresentation> eventResult = _storyletService.ReturnForceSuccess(storyletId);

            if (eventResult.IsSuccess) GoToIn(eventResult.Content.Id);
        }

        public void AvailableStorylets()
        {
            // ClearPanel(false) drops both panels and then rebuilds them through StoryletPanel, so
            // the list is drawn on fresh presenters.
            ClearPanel(false);
            
            // A character still inside a root event is shown that event again instead of the list.
            if (_storyletService.CharacterIsAtRootEvent())
            {
                DisplayStoryletIn();
                return;
            }
            
            Result<EventPresentation> eventResult = _storyletService.CheckForMustEvent();
            if (eventResult.IsSuccess)
            {
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(true);
                GoToIn(eventResult.Content.Id);
            }
            else
            {
                List<EventPreviewPresentation> alwaysAvailableEvents = _storyletService.GetAlwaysEvents();

                var availablePres = _storyletAvailableFactory.Create(StoryletPanel.GetContent());
                // The second argument is true when there are no always-available events.
                availablePres.Initialize(_storyletService.GetCurrentArea(), !alwaysAvailableEvents.Any());

                foreach (EventPreviewPresentation evnt in alwaysAvailableEvents)
                {
                    var evntSection = _eventPreviewFactory.Create(availablePres.Trans);
                    // The foreach variable is a fresh copy for each pass, so each preview's click
                    // begins its own event id.
                    evntSection.Initialize(evnt, () => GoToIn(evnt.Id));
                }

                // The list screen always uses the area image as background and has no footer
                // button.
                ArtworkPanel.SetBackground(ImageHelper.GetIcon(_storyletService.GetCurrentArea().ImageName, IconSize.Ambient));
                ClearFooterButton();
            }
        }

        public void GoToIn(int id)
        {
            // On failure the warning is shown and the current screen stays as it is; only success
            // switches content.
            Result<EventPresentation> chosenEvent = _storyletService.TryToBeginEvent(id);
           
            if (!chosenEvent.IsSuccess)
            {
                Alerter.Basic("Warning!", chosenEvent.Message);
                return;
            }
            InStorylets();
        }
        
        /// <summary>
        /// The id argument is not used; DisplayLinkedStoryletIn asks the service for the linked
        /// event from the character's current state.
        /// </summary>
        public void GoToLinkedIn(int id)
        {
            InStoryletsLinkedTo();
        }

        public void DisposePresenter()
        {
            // The service is asked to leave the event only when the character is at one.
            if (_characterService.CurrentCharacter.AtEvent != null)
                _storyletService.GoBackFromStorylet();
            
            ClearFooterButton();
            
            Director.ClearPanel(PanelOrder.Primary);
            // Both fields are nulled so the next access to either property builds new panels.
            _storyletPanel = null;
            _artPanel = null;
            // Undoes the pause that CreatePanel set when the panel was built.
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }
        
        public void DisposePresenterForTitleScreen()
        {
            // Ends the quality-change subscription made in Init; unlike DisposePresenter, this
            // path neither leaves the event nor unpauses the game.
            _storyletCheckDisposable.Dispose();

            // The notifier is re-enabled before it is hidden, so a later session does not start
            // with it disabled.
            _storyletNotification.Disabled = false;
            _storyletNotification.HideNotifierUIObject();

            ClearFooterButton();
            
            Director.ClearPanel(PanelOrder.Primary);
            _storyletPanel = null;
            _artPanel = null;
        }

        public void InStorylets()
        {
            SwitchContent(DisplayStoryletIn);
        }
        
        public void InStoryletsLinkedTo()
        {
            SwitchContent(DisplayLinkedStoryletIn);
        }
        
        public void ShowTwists()
        {
            SwitchContent(DisplayTwistIn);
        }

        /// <summary>
        /// Twist selection locks the storylet choice and gives no footer button, so the player must
        /// pick a twist; each branch click goes to GoToTwist.
        /// </summary>
        private void DisplayTwistIn()
        {
            Result<EventPresentation> eventResult = _storyletService.CheckAtEventEligibility();

            if (!eventResult.IsSuccess)
            {
                // On failure the character is taken out of the event and the list is rebuilt
                // directly, without a crossfade, since AvailableStorylets clears the panel itself.
                Alerter.Basic("Warning!", eventResult.Message);
                _storyletService.GoBackFromStorylet();
                AvailableStorylets();
                return;
            }

            _gameState.CannotChangeStorylet.SetValueAndForceNotify(true);
            var branches = eventResult.Content.ChildBranches;
            var section = _storyletInFactory.Create(StoryletPanel.GetContent());
            section.Initialize(eventResult.Content);

            foreach (BranchPresentation branch in branches)
            {
                var branchPres = _branchFactory.Create(section.BranchContainer);
                // Each closure captures its own branch, so the click reports that branch's id.
                branchPres.Initialize(branch, () => GoToTwist(branch.Id));
            }
            DisplayStoryletArtwork(eventResult.Content);
            ClearFooterButton();
        }

        /// <summary>
        /// Shows the event the character is at, with one presenter per child branch and the event's
        /// artwork.
        /// </summary>
        private void DisplayStoryletIn()
        {
            Result<EventPresentation> eventResult = _storyletService.CheckAtEventEligibility();
            
            if (!eventResult.IsSuccess)
            {
                Alerter.Basic("Warning!", eventResult.Message);
                _storyletService.GoBackFromStorylet();
                AvailableStorylets();
                return;
            }

            var branches = eventResult.Content.ChildBranches;
            var section = _storyletInFactory.Create(StoryletPanel.GetContent());
            section.Initialize(eventResult.Content);
            
            foreach (BranchPresentation branch in branches)
            {
                var branchPres = _branchFactory.Create(section.BranchContainer);
                // The branch presenter is passed along so the challenge result plays on the branch
                // that was clicked.
                branchPres.Initialize(branch, () => GoToBranch(branch.Id, branchPres));
            }
            DisplayStoryletArtwork(eventResult.Content);
            
            // A leavable event gets a "Perhaps Not" button and is reported through EnteredEvent;
            // an event that cannot be left gets no footer button and is reported through
            // EnteredMustEvent.
            if (eventResult.Content.CanGoBack)
            {
                ClearFooterButton();

                _footerButton = _buttonFactory.Create(StoryletPanel.GetButtonContainer());
                _footerButton.WhenClickButton.Subscribe(x => GoBackFromStorylet());
                _footerButton.ButtonText = "Perhaps Not";

                _storyletService.EnteredEvent();
            }
            else
            {
                _storyletService.EnteredMustEvent();
            }
        }

        private void DisplayLinkedStoryletIn()
        {
            // The event comes from ReturnLinkedEventPresentation instead of the eligibility check,
            // and neither EnteredEvent nor EnteredMustEvent is called on this path.
            Result<EventPresentation> eventResult = _storyletService.ReturnLinkedEventPresentation();

            if (!eventResult.IsSuccess)
            {
                Alerter.Basic("Warning!", eventResult.Message);
                _storyletService.GoBackFromStorylet();
                AvailableStorylets();
                return;
            }

            var branches = eventResult.Content.ChildBranches;
            var section = _storyletInFactory.Create(StoryletPanel.GetContent());
            section.Initialize(eventResult.Content);
            
            foreach (BranchPresentation branch in branches)
            {
                var branchPres = _branchFactory.Create(section.BranchContainer);
                branchPres.Initialize(branch, () => GoToBranch(branch.Id, branchPres));
            }
            DisplayStoryletArtwork(eventResult.Content);
            
            if (eventResult.Content.CanGoBack)
            {
                ClearFooterButton();

                _footerButton = _buttonFactory.Create(StoryletPanel.GetButtonContainer());
                _footerButton.WhenClickButton.Subscribe(x => GoBackFromStorylet());
                _footerButton.ButtonText = "Perhaps Not";
            }

            // Reads AtEvent after a successful result, so it relies on the service leaving the
            // character at the linked event; the Value check skips a forced notify when the lock
            // is already on.
            if (_characterService.CurrentCharacter.AtEvent.Urgency == Urgency.Must && !_gameState.CannotChangeStorylet.Value)
            {
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(true);
            }
        }
        
        /// <summary>
        /// With no secondary image, a single background is used: the event image, or the area image
        /// when the event image is empty. With a secondary image, the ambient image falls back the
        /// same way and the secondary image is drawn at normal size; for example, Image "" and
        /// SecondaryImage "x" give the area image plus "x".
        /// </summary>
        private void DisplayStoryletArtwork(EventPresentation theEvent)
        {
            if (string.IsNullOrEmpty(theEvent.SecondaryImage))
            {
                if (string.IsNullOrEmpty(theEvent.Image))
                {
                    ArtworkPanel.SetBackground(ImageHelper.GetIcon(_storyletService.GetCurrentArea().ImageName, IconSize.Ambient));
                }
                else
                {
                    ArtworkPanel.SetBackground(ImageHelper.GetIcon(theEvent.Image, IconSize.Ambient));
                }
            }
            else if (string.IsNullOrEmpty(theEvent.Image))
            {
                ArtworkPanel.SetImages(
                    ImageHelper.GetIcon(_storyletService.GetCurrentArea().ImageName, IconSize.Ambient),
                    ImageHelper.GetIcon(theEvent.SecondaryImage, IconSize.Normal));
            }
            else
            {
                ArtworkPanel.SetImages(
                    ImageHelper.GetIcon(theEvent.Image, IconSize.Ambient),
                    ImageHelper.GetIcon(theEvent.SecondaryImage, IconSize.Normal));
            }
        }

        private void GoBackFromStorylet()
        {
            // The button is deactivated first because the switch below runs over a crossfade,
            // during which the button still exists.
            _footerButton?.DeactivateButton();

            _storyletService.GoBackFromStorylet();
            // Leaving the event always lifts the lock, so the notifier and close button are
            // enabled again.
            _gameState.CannotChangeStorylet.SetValueAndForceNotify(false);
            SwitchContent(AvailableStorylets);
        }

        void ClearFooterButton()
        {
            if (_footerButton != null)
            {
                _footerButton.Destroy();
                _footerButton = null;
            }
        }

        /// <summary>
        /// Branch outcomes are checked in order: result messages to show, then a direct link to
        /// another event, then no twists, and otherwise twists.
        /// </summary>
        public void GoToBranch(int branchId, IBranchPresenter branchPres)
        {
            Result<IEnumerable<IResultPresentation>> result = _storyletService.TryGoToBranch(branchId);

            // On failure only a warning is shown and the current event stays on screen.
            if (!result.IsSuccess)
            {
                Alerter.Basic("Warning!", result.Message);
                return;
            }
            
            //if the branch returned results to show
            if (result.Content.Any())
            {
                if (!_storyletService.AtEventHasTwists())
                {
                    // FromCoroutine(...).Subscribe() starts the result animation; EndStorylets or
                    // ShowTwists is passed in and runs when it finishes.
                    Observable.FromCoroutine(() => branchPres.ShowChallengeResult(result.Content, result.IsCompromisedSuccess, EndStorylets)).Subscribe();
                } else
                {
                    Observable.FromCoroutine(() => branchPres.ShowChallengeResult(result.Content, result.IsCompromisedSuccess, ShowTwists)).Subscribe();
                }

            }
            //if the event goes straight to linked
            else if (_storyletService.AtEventLinksDirectly())
            {
                // AtEvent.Id is read after EndEvent, so this path needs the character to still
                // have an event after ending this one.
                _storyletService.EndEvent();
                GoToLinkedIn(_characterService.CurrentCharacter.AtEvent.Id);
            }
            //if there's not twists
            else if (!_storyletService.AtEventHasTwists())
            {
                EndStorylets();
            }
            //we have to go to twist
            else
            {
                ShowTwists();
            }
        }

        public void GoToTwist(int twistBranchId)
        {
            if (_storyletService.AtEventHasTwists())
            {
                // The branch result is not checked; EndTwist then reads the outcome from the
                // service.
                _storyletService.TryGoToBranch(twistBranchId);
                EndTwist();
            } else
            {
                // Reached when a twist button is clicked on an event that reports no twists.
                throw new ArgumentException("Should be going to Twist, but no twists were found on the event. TwistBranchId: " + twistBranchId);
            }
        }

        /// <summary>
        /// On failure this returns without any message, leaving the current screen and its footer
        /// button.
        /// </summary>
        public void EndStorylets()
        {
            Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>> endResult = _storyletService.GetResultEventAndMessages();

            if (!endResult.IsSuccess)
            {
                return;
            }
            // keepSecondary keeps the art panel and its images across the switch to the result
            // screen.
            SwitchContent(()=>showStoryletEnd(endResult.Content.Key, endResult.Content.Value), keepSecondary:true);
        }
        
        public void EndTwist()
        {
            Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>> endResult = _storyletService.GetResultEventAndMessages();

            if (!endResult.IsSuccess)
            {
                return;
            }
            SwitchContent(()=>showStoryletEnd(endResult.Content.Key, endResult.Content.Value), keepSecondary:true);
        }

        /// <summary>
        /// Chooses the footer button in order: game end, then a linked event, then plain
        /// "Onwards!".
        /// </summary>
        private void showStoryletEnd(EventPresentation theEvent, IEnumerable<IResultPresentation> messages)
        {
            var section = _storyletEndFactory.Create(StoryletPanel.GetContent());
            section.Initialize(theEvent, messages);
            ClearFooterButton();

            _footerButton = _buttonFactory.Create(StoryletPanel.GetButtonContainer());

            if (!string.IsNullOrEmpty(theEvent.ExoticEffects))
            {
                // Exotic effects are processed before the game-end check below.
                _storyletService.ProcessExoticEffects(theEvent.ExoticEffects);
            }

            if (_storyletService.ReturnGameEndEffect() != null)
            {
                // ReturnGameEndEffect is called again when clicked, so the click runs whatever
                // effect the service returns at that time; the lock keeps the player on this
                // screen.
                _footerButton.WhenClickButton.Subscribe(x => _storyletService.ReturnGameEndEffect()());
                _footerButton.ButtonText = "End game...";
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(true);
            }
            else if (theEvent.HasLinkedEvent)
            {
                // The id stays 0 unless the result comes from a twist; for a twist result with
                // TwistLinkToEventId 42, AtEvent becomes the linking event and the click calls
                // EndTwistStoryletAndGoToLinked(42).
                int goToEventId = 0;

                if (theEvent.IsTwistResult)
                {
                    _characterService.CurrentCharacter.AtEvent = _storyletService.ReturnTwistLinkingEvent(theEvent.ParentBranch.TwistLinkToEventId);
                    goToEventId = theEvent.ParentBranch.TwistLinkToEventId;
                }

                // A twist link id of 0 or less falls through to the plain linked path.
                if (goToEventId > 0)
                {
                    _footerButton.WhenClickButton.Subscribe(x => EndTwistStoryletAndGoToLinked(theEvent.ParentBranch.TwistLinkToEventId));
                } else
                {
                    _footerButton.WhenClickButton.Subscribe(x => EndStoryletAndGoToLinked());
                }

                _footerButton.ButtonText = "Continue...";
            }
            else
            {
                _footerButton.WhenClickButton.Subscribe(x => EndStorylet());
                _footerButton.ButtonText = "Onwards!";
            }

            // Reported on every path once the footer button is set up.
            _storyletService.EnteredResultEvent();
        }

        private void EndStorylet()
        {
            _footerButton?.DeactivateButton();
            
            // The guard skips a forced notify when the lock is already off, so the bound triggers
            // do not run again for no change.
            if (_gameState.CannotChangeStorylet.Value)
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(false);
        
            _storyletService.EndEvent();
            // Ending the event returns to the list screen through a crossfade.
            SwitchContent(AvailableStorylets);
        }

        private void EndStoryletAndGoToLinked()
        {
            _footerButton?.DeactivateButton();

            if (_gameState.CannotChangeStorylet.Value) 
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(false);
        
            _storyletService.EndEvent();
            SwitchContent(DisplayLinkedStoryletIn);
        }

        private void EndTwistStoryletAndGoToLinked(int goToEventId)
        {
            _footerButton?.DeactivateButton();

            if (_gameState.CannotChangeStorylet.Value)
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(false);
            
            // AtEvent is assigned after this service call, so the linking event is what
            // DisplayLinkedStoryletIn reads for its urgency check.
            _storyletService.EndTwistResultEventAndGoToLinked();
            
            _characterService.CurrentCharacter.AtEvent = _storyletService.ReturnTwistLinkingEvent(goToEventId);
            
            SwitchContent(DisplayLinkedStoryletIn);
        }

        /// <summary>
        /// Built once, on first access; the Disabled trigger pair is bound only at that point, so
        /// it is never bound twice.
        /// </summary>
        public INotifierPresenter StoryletNotification
        {
            get
            {
                if (_storyletNotification == null)
                {
                    _storyletNotification =
                        _notificationPresenterFactory.Create(Director.Notifications);
                    _gameState.CannotChangeStorylet.BindTriggers(
                        ()=> _storyletNotification.Disabled = true,
                        ()=> _storyletNotification.Disabled = false);
                }

                return _storyletNotification;
            }
        }

        public void ClearPanel(bool keepSecondary)
        {   
            // keepSecondary is passed to the Director, and it also decides whether _artPanel
            // survives, so CreatePanel reuses the art panel when it is kept.
            Director.ClearPanel(PanelOrder.Primary, keepSecondary);
            _storyletPanel = null;
            if (!keepSecondary) _artPanel = null;
            // Reading StoryletPanel here rebuilds the panel, so the method always ends with a
            // fresh, empty, paused panel.
            StoryletPanel.ClearContents();
        }

        /// <summary>
        /// Each call binds a new CannotChangeStorylet trigger pair, released when its panel is
        /// destroyed. The null checks inside the triggers keep later toggles from touching a
        /// cleared panel.
        /// </summary>
        private void CreatePanel()
        {
            // The field must be set before anything reads StoryletPanel, or the getter would call
            // back into this method.
            _storyletPanel = _panelFactory.Create(Director.PrimaryPanel);
            _gameState.CannotChangeStorylet.BindTriggers(
                ()=>
                {
                    if (_storyletPanel != null) _storyletPanel.CloseDisabled(true);
                },
                ()=>
                {
                    if (_storyletPanel != null) _storyletPanel.CloseDisabled(false);
                }).AddTo(_storyletPanel.Trans);
            // The field is already set here, so this getter call does not create a second panel.
            StoryletPanel.SetHasSecondary(true);

            if (_artPanel == null)
            {
                _artPanel = _artworkFactory.Create(Director.SecondaryPanel);
            }
            // Show and Hide are empty methods.
            _storyletPanel.SetToggleFunctions(Show, Hide);

            // Closing the panel runs DisposePresenter, which leaves any event and unpauses the
            // game.
            _storyletPanel.OnCloseClick.Subscribe(x =>DisposePresenter());
            
            // The third argument is true on every call here.
            Director.SetPanels(_storyletPanel, _artPanel, true);

            _gameState.GamePaused.SetValueAndForceNotify(true);
        }
    
        /// <summary>
        /// The instant path clears and rebuilds at once; the default path runs CrossfadePanel
        /// through UniRx, which clears at the midpoint.
        /// </summary>
        public void SwitchContent(Action contentGeneration, bool instant = false, bool keepSecondary = false)
        {
            if (instant)
            {
                ClearPanel(keepSecondary);
                contentGeneration();
            }
            else
            {
                Observable.FromCoroutine(()=>CrossfadePanel(contentGeneration, keepSecondary)).Subscribe();
            }
        }

        /// <summary>
        /// Fades the primary panel out to alpha 0 over 0.2 seconds, runs the midpoint action, then
        /// fades back to 1. The step is the unscaled frame time, so the fades run while the game is
        /// paused.
        /// </summary>
        private IEnumerator CrossfadePanel(Action midpointAction, bool keepSecondary)
        {
            float count = 0f;
            float fadeTime = .2f;

            while (count < fadeTime)
            {
                // The ratio passes 1 on the last frame, but Mathf.Lerp clamps it, so alpha still
                // ends at exactly 0.
                count += Time.unscaledDeltaTime;
                StoryletPanel.SetAlpha(Mathf.Lerp(1f, 0f, count/fadeTime));
                yield return null;
            }
            // Clearing while alpha is 0 swaps in a new panel, so the fade-in below reads
            // StoryletPanel and acts on the new panel holding the new content.
            ClearPanel(keepSecondary);
            midpointAction();
            
            // The counter is reset so the fade-in also lasts 0.2 seconds.
            count = 0f;

            while (count < fadeTime)
            {
                count += Time.unscaledDeltaTime;
                StoryletPanel.SetAlpha(Mathf.Lerp(0f, 1f, count/fadeTime));
                yield return null;
            }
        }
        private void Show(){}
        private void Hide(){}
    }
}
