/*
 * Drives the survival HUD from the current character's qualities. DisplayHUD reads the starting
 * values, creates the HUD presenter once or shows it again, initializes it, and then subscribes to
 * the character's change streams so each change updates one presenter field. Every subscription is
 * stored in _disposables, and that list is emptied before DisplayHUD subscribes again and when the
 * HUD is hidden. HideHUDUiObject, ShowHUDUiObject and UpdateSupplies use _survivalHudPresenter,
 * which DisplayHUD creates.
 */
using System;
using System.Collections.Generic;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using static Galdelio.Assets.Code.Galdelio.Game.Player.HeatQualitativeConsequence;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Game.Data;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class SurvivalHUDController : Controller, IHUDController
    {
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterObservable _characterObservable;
        private readonly IConfiguration _config;
        private readonly IPresenterFactory<ISurvivalHudPresenter> _survivalHudPresenterFactory;
        private ISurvivalHudPresenter _survivalHudPresenter;
        /// <summary>
        /// Holds the subscriptions made by DisplayHUD. It stays null until the first DisplayHUD
        /// call, and DisposeOfObservables swaps in a new empty list.
        /// </summary>
        private List<IDisposable> _disposables;
        private readonly IGameState _gameState;

        public SurvivalHUDController(
              ICharacterService characterService
            , IWellKnownQualityProvider wellKnownQualityProvider
            , ICharacterObservable characterObservable
            , IConfiguration config
            , IPresenterFactory<ISurvivalHudPresenter> survivalHudPresenterFactory
            , IGameState gameState
        )
        {
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterObservable = characterObservable;
            _config = config;
            _survivalHudPresenterFactory = survivalHudPresenterFactory;
            _gameState = gameState;
        }

        public void DisplayHUD()
        {
            // Disposing the earlier subscriptions first keeps repeated DisplayHUD calls from
            // stacking duplicate handlers that would each update the presenter.
            if (_disposables != null && _disposables.Count > 0)
            {
                DisposeOfObservables();
            }

            _disposables = new List<IDisposable>();

            var fuel = 0;
            var supplies = 0;
            var condition = 1;
            var terror = 1;
            var hull = 0;
            var maxHull = 0;
            var crew = 0;
            var quarters = 0;

            var character = _characterService.CurrentCharacter;

            // With no current character, the method returns before any presenter call or
            // subscription.
            if (character == null)
            {
                return;
            }

            fuel = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Fuel());
            supplies = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Supplies());
            condition = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Condition());
            terror = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Terror());
            hull = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull());
            maxHull = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());
            crew = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
            quarters = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());

            // The presenter is created only on the first call and reused afterwards. Hiding leaves
            // it in place, so later calls show it again.
            if (_survivalHudPresenter == null)
            {
                _survivalHudPresenter = _survivalHudPresenterFactory.Create(Director.HUD);
            }
            else
            {
                ShowHUDUiObject();
            }

            // The fuel and supply percentages come straight from the character, not from the
            // quality provider.
            _survivalHudPresenter.Init(fuel, character.PercentageThroughFuel, supplies, character.PercentageThroughSupply, condition, terror, false, hull, maxHull, crew, quarters);

            _disposables.Add(_characterObservable.WhenFuelChange.Subscribe(x => _survivalHudPresenter.UpdateFuelPercentage(x)));
            _disposables.Add(_characterObservable.WhenSuppliesChange.Subscribe(x => _survivalHudPresenter.UpdateSuppliesPercentage(x)));
            _disposables.Add(_characterObservable.WhenHullChange.Subscribe(x => _survivalHudPresenter.UpdateHull()));
            _disposables.Add(_characterObservable.WhenCrewChange.Subscribe(x => _survivalHudPresenter.UpdateCrew()));
            // The comparisons are strict. With a threshold of 50, heat 51 turns the warning on,
            // heat 49 turns it off, and heat exactly 50 matches neither filter, so the warning
            // keeps its last state. The hull warning below follows the same rule.
            _disposables.Add(_characterObservable.WhenHeatChange.Where(x => x > _config.HeatThreshold).Subscribe(x => _survivalHudPresenter.TriggerTerrorWarning(true)));
            _disposables.Add(_characterObservable.WhenHeatChange.Where(x => x < _config.HeatThreshold).Subscribe(x => _survivalHudPresenter.TriggerTerrorWarning(false)));
            _disposables.Add(_characterObservable.WhenHeatChange.Where(x => x > _config.HeatHullDamageThreshold).Subscribe(x => _survivalHudPresenter.TriggerHullWarning(true)));
            _disposables.Add(_characterObservable.WhenHeatChange.Where(x => x < _config.HeatHullDamageThreshold).Subscribe(x => _survivalHudPresenter.TriggerHullWarning(false)));
            _disposables.Add(_characterObservable.WhenManifestEffectsChange.Subscribe(x => _survivalHudPresenter.UpdateManifestEffects(x)));
            // Fuel takes the level from the change payload. The quality handlers below read it
            // again from the current character.
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Fuel(), x => _survivalHudPresenter.Fuel = x.EffectiveLevel));
            // Supplies go through UpdateSupplies so it can see the presenter's old value before it
            // is overwritten.
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Supplies(), x => UpdateSupplies()));
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Terror(), x => _survivalHudPresenter.UpdateTerrorPercentage(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Terror()))));
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Condition(), x => _survivalHudPresenter.Condition = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Condition())));
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.MaxHold(), x => _survivalHudPresenter.Hold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold())));
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.MaxHull(), x => _survivalHudPresenter.MaxHull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull())));
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Hull(), x => _survivalHudPresenter.Hull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull())));
            // Slotted equipment enhances max hull and hold without changing their qualities.
            _disposables.Add(_characterObservable.WhenEquipmentChange.Subscribe(x =>
            {
                _survivalHudPresenter.MaxHull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());
                _survivalHudPresenter.Hold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
            }));
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.OccupiedHold(), x => _survivalHudPresenter.OccupiedHold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold())));
            // Heat is read from the character rather than from the emitted value.
            _disposables.Add(_characterObservable.WhenCharacterHeatChange.Subscribe(x => _survivalHudPresenter.Heat = _characterService.CurrentCharacter.Heat));
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Crew(), x => _survivalHudPresenter.Crew = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew())));
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Quarters(), x => _survivalHudPresenter.Quarters = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters())));

            // On return to the title screen, HideHUDUiObject runs, which disposes the
            // subscriptions and hides the HUD.
            _gameState.ReturningToTitleScreen.BindSingleTrigger(HideHUDUiObject);
        }

        /// <summary>
        /// Disposing first stops a hidden HUD from still getting updates. The presenter is kept so
        /// a later DisplayHUD can show it again.
        /// </summary>
        public void HideHUDUiObject()
        {
            if (_disposables != null && _disposables.Count > 0)
            {
                DisposeOfObservables();
            }

            _survivalHudPresenter.HideHUDUiObject();
        }

        public void ShowHUDUiObject()
        {
            _survivalHudPresenter.ShowHUDUiObject();
        }

        /// <summary>
        /// The presenter's current Supplies is the value shown before this change. For example, if
        /// it shows 0 and the character now has 3, HungerPangs is set to level 0 and the HUD then
        /// shows 3. Going from 2 to 5 leaves HungerPangs untouched.
        /// </summary>
        public void UpdateSupplies()
        {
            var characterSupplies = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Supplies());

            if(_survivalHudPresenter.Supplies == 0 && characterSupplies > 0)
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.HungerPangs(), 0);
            }

            // This assignment has to come after the comparison above, or the earlier value would
            // be lost.
            _survivalHudPresenter.Supplies = characterSupplies;
        }

        /// <summary>
        /// Each subscription is disposed and the list is replaced with an empty one, so later Count
        /// &gt; 0 checks find nothing to dispose again.
        /// </summary>
        private void DisposeOfObservables()
        {
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }

            _disposables = new List<IDisposable>();
        }
    }
}
