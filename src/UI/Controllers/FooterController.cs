/*
 * Builds the bottom HUD bar, wires each button to the panel controller it opens, and keeps the
 * bar's experience display and level-spend glow in step with the current character. DisplayFooter
 * creates the presenter, binds the clicks, seeds the experience and glow values, and subscribes to
 * experience, Level and LevelSpend changes, keeping those subscriptions in _disposables.
 * HideFooterObject disposes them and destroys the presenter, and DisplayFooter binds it to run on
 * ReturningToTitleScreen. The chart controller gets this instance in the constructor, while the
 * chart notification methods reach the chart button through _footerPresenter.
 */
using System;
using System.Collections.Generic;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class FooterController : Controller, IFooterController
    {
        private readonly IPresenterFactory<IFooterPresenter> _footerPresenterFactory;

        private readonly IChartController _chartController;
        private readonly IHoldController _holdController;
        private readonly ICharacterProgressionController _charProgController;
        private readonly IPossessionsController _possessionsController;
        private readonly IProfileController _profileController;
        private readonly IJournalController _journalController;
        private readonly IOfficersController _officersController;
        private readonly IPauseMenuController _pauseMenuController;

        private readonly ICharacterObservable _characterObservable;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterProgressionService _characterProgressionService;
        private readonly ICharacterService _characterService;
        private readonly IGameState _gameState;
        private readonly IUnityTime _unityTime;

        /// <summary>
        /// Assigned only by DisplayFooter. ShowFooterObject, HideFooterObject and the chart
        /// notification methods dereference it without a check, so they need DisplayFooter to have
        /// run first.
        /// </summary>
        private IFooterPresenter _footerPresenter;

        /// <summary>
        /// Holds the experience and quality subscriptions made in DisplayFooter. It is not readonly
        /// because DisposeOfObservables swaps in a fresh list after disposing the old entries.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();

        public FooterController(
            IPresenterFactory<IFooterPresenter> footerPresenterFactory, 
            IChartController chartController, 
            IHoldController holdController,
            IPossessionsController possessionsController,
            IProfileController profileController,
            IJournalController journalController,
            IOfficersController officersController, 
            IPauseMenuController pauseMenuController, 
            ICharacterObservable characterObservable, 
            IWellKnownQualityProvider wellKnownQualityProvider,
            ICharacterProgressionService characterProgressionService,
            ICharacterService characterService,
            IGameState gameState,
            IUnityTime unityTime,
            ICharacterProgressionController charProgressionController)
        {
            _footerPresenterFactory = footerPresenterFactory;
            _pauseMenuController = pauseMenuController;
            _holdController = holdController;
            _possessionsController = possessionsController;
            _profileController = profileController;
            _journalController = journalController;
            _officersController = officersController;
            _chartController = chartController;

            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterProgressionService = characterProgressionService;
            _characterService = characterService;
            _gameState = gameState;
            _unityTime = unityTime;

            _charProgController = charProgressionController;
            // Gives the chart controller a reference back to this footer during construction,
            // before any footer presenter exists.
            _chartController.SetFooter(this);            
        }
        
        public void DisplayFooter()
        {
            // Each call creates a new presenter under the Director's footer transform, with an
            // empty name argument.
            _footerPresenter = _footerPresenterFactory.Create(Director.Footer.transform, string.Empty);
           
            _footerPresenter.HoldButton.SetOnClick(() => { _holdController.Toggle(); });
            // Each panel button is tied to CannotChangeStorylet so it can be disabled. MenuButton
            // below gets no such binding, so that trigger never changes its interactable state.
            SetupTriggerBind(_footerPresenter.HoldButton);
           
            _footerPresenter.PossessionsButton.SetOnClick(() => { _possessionsController.Toggle(); });
            SetupTriggerBind(_footerPresenter.PossessionsButton);
          
            _footerPresenter.ProfileButton.SetOnClick(() => { _profileController.Toggle(); });
            SetupTriggerBind(_footerPresenter.ProfileButton);
          
            _footerPresenter.JournalButton.SetOnClick(() => { _journalController.Toggle(); });
            SetupTriggerBind(_footerPresenter.JournalButton);
         
            _footerPresenter.ChartButton.SetOnClick(() => { _chartController.ToggleChart(); });
            SetupTriggerBind(_footerPresenter.ChartButton);
         
            _footerPresenter.OfficersButton.SetOnClick(() => { _officersController.Toggle(); });
            SetupTriggerBind(_footerPresenter.OfficersButton);
        
            _footerPresenter.MenuButton.SetOnClick(() => { _pauseMenuController.PauseCalled(); });

            _footerPresenter.CharProgressionButton.SetOnClick(() => { _charProgController.Toggle(); });
            SetupTriggerBind(_footerPresenter.CharProgressionButton);
            
            // Runs before the ProgressThroughCurrLevel and ExpRequiredForNextLevel calls just
            // below.
            _characterProgressionService.InitCharacterProgressionService();

            // Seeds the experience display with the current values instead of waiting for
            // WhenCurrentExpChange to fire.
            _footerPresenter.CurrentExpChanged(_characterProgressionService.ProgressThroughCurrLevel(), _characterProgressionService.ExpRequiredForNextLevel());
            
            // If an earlier DisplayFooter call was not followed by HideFooterObject, its
            // subscriptions are disposed here so callbacks do not stack up.
            if (_disposables.Count > 0)
            {
                DisposeOfObservables();
            }
            
            // The callbacks read the _footerPresenter field when they fire, not when they
            // subscribe, so they always target the most recently created presenter.
            _disposables.Add(_characterObservable.WhenCurrentExpChange.Subscribe(x =>
            {
                _footerPresenter.CurrentExpChanged(_characterProgressionService.ProgressThroughCurrLevel(), _characterProgressionService.ExpRequiredForNextLevel());
            }));

            // Level and LevelSpend both feed the same glow check, because the result compares the
            // two.
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Level(), change =>
            {
                ShouldLevelSpendGlow(_footerPresenter);
            }));

            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.LevelSpend(), change =>
            {
               ShouldLevelSpendGlow(_footerPresenter);
            }));
            // Sets the initial glow state without waiting for either quality to change.
            ShouldLevelSpendGlow(_footerPresenter);
            
            _gameState.ReturningToTitleScreen.BindSingleTrigger(HideFooterObject, true);
        }

        public void HideFooterObject()
        {
            // Subscriptions are disposed before the presenter is destroyed, so the experience and
            // quality callbacks stop before it goes away.
            DisposeOfObservables();
            _footerPresenter.Destroy();
        }

        public void ShowFooterObject()
        {
            _footerPresenter.ShowFooterUIObject();
        }
        
        private void SetupTriggerBind(UnityEngine.UI.Button footerButton)
        {
            // The first callback disables this particular button and the second re-enables it.
            // Each closure captures the button that was passed in.
            _gameState.CannotChangeStorylet.BindTriggers(() => { footerButton.interactable = false; }, () => { footerButton.interactable = true; });
        }

        /// <summary>
        /// The footer glows while spent levels trail earned ones. With Level 4 and LevelSpend 3,
        /// the check 3 &lt; 4 is true and it glows. Once LevelSpend reaches 4 the glow stops.
        /// </summary>
        private void ShouldLevelSpendGlow(IFooterPresenter footerPresenter)
        {
            var spendCount = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.LevelSpend());
            var level = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());
            footerPresenter.ShouldGlow(spendCount < level);
        }

        private void DisposeOfObservables()
        {
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            
            // Afterwards the list is empty, so the Count check in DisplayFooter finds nothing left
            // to dispose.
            _disposables = new List<IDisposable>();
        }

        /// <summary>
        /// Forwards to UpdateNotification on the chart button. ChartNotificationSet below differs
        /// only in calling SetNotification.
        /// </summary>
        public void ChartNotificationAdd(int number)
        {  
            _footerPresenter.ChartButton.UpdateNotification(number);
        }
        
        public void ChartNotificationSet(int number)
        {  
            _footerPresenter.ChartButton.SetNotification(number);
        }
    }
}
