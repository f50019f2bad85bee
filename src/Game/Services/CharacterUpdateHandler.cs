/*
 * Drives the current character's ongoing changes over time: the date advances, supplies drain into
 * hunger, heat cools, and terror builds up and rolls over into condition. Initialise, which the
 * character service calls from its constructor, subscribes these steps to the game clock and to
 * the character observable. It also hooks a return to the title screen so that all subscriptions
 * are disposed together. Fuel drain and heat gain are not on the clock and run only when other
 * code calls FuelReduction and HeatIncrease. Each step reads the character through the service at
 * call time and does nothing when there is none, when time is stopped, or while a game is loading.
 */
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using System;
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Utilities;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UnityEngine;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class CharacterUpdateHandler : ICharacterUpdateHandler
    {
        public const float FCDivideValue = 10f;

        private bool HeatThresholdHit;
        private readonly ICharacterObservable _characterObservable;
        private ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ITime _time;
        private readonly IGameState _gameState;
        private readonly IConfiguration _config;
        private IEquipmentService _equipmentService;

        /// <summary>
        /// Every subscription made in Initialise is kept here so the title-screen trigger can
        /// dispose all of them at once.
        /// </summary>
        private List<IDisposable> _disposables; 


        public CharacterUpdateHandler(ICharacterObservable characterObservable, 
            IWellKnownQualityProvider wellKnownQualityProvider, ITime time, IGameState gameState, IConfiguration config)
        {
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _time = time;
            _gameState = gameState;
            _config = config;
        }
        
        public void Initialise(ICharacterService characterService, IEquipmentService equipmentService)
        {
            _disposables = new List<IDisposable>();
            _equipmentService = equipmentService;
            _characterService = characterService;

            // Buffer(60) emits once per 60 ticks, so the date rises by one per 60 ticks; Buffer(1)
            // runs the supply drain on every tick.
            _disposables.Add(_time.WhenTicks.Buffer(60).Subscribe(x => TimeIncrement()));
            _disposables.Add(_time.WhenTicks.Buffer(1).Subscribe(x => SupplyReduce()));
            // The buffer period is 1000 / HeatDissipation milliseconds with integer division, so
            // HeatDissipation must be non-zero; with 4, heat drops by one every 250 ms, which is
            // four points a second.
            _disposables.Add(_time.WhenTicks.Buffer(new TimeSpan(0, 0, 0, 0, 1000 / _config.HeatDissipation)).Subscribe(x => HeatDecrease()));
            _disposables.Add(_time.WhenTicks.Buffer(_config.TerrorUpdatePeriod).Subscribe(x => TerrorIncrease()));
            _disposables.Add(_characterObservable.WhenQualityLevelChange.Subscribe(QualityLevelChange));

            _disposables.Add(_characterObservable.WhenStatusChange.Where(x => x == CharacterStatus.GameEnded).Subscribe(x => PlayerHasDied()));
            _disposables.Add(_characterObservable.WhenStatusChange.Where(x => x == CharacterStatus.Retired).Subscribe(x => PlayerHasWon()));

            _gameState.ReturningToTitleScreen.BindSingleTrigger(() =>
            {
                _disposables.ForEach(x => x.Dispose());
            }, true);
        }
        
        public void QualityLevelChange(CharacterQPossession characterQPossession)
        {
            if (_characterService.CurrentCharacter == null)
            {
                return;
            }

            // Any quality change recomputes both consumption rates from effective levels, so
            // equipment or persona effects on them take hold immediately.
            _characterService.CurrentCharacter.FuelConsumption = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.FuelConsumption());
            _characterService.CurrentCharacter.SupplyConsumption = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.SupplyConsumption());

            _equipmentService.CheckEquipmentEligibility(_characterService.CurrentCharacter, characterQPossession.AssociatedQuality);
        }

        public void PlayerHasDied()
        {
            Console.WriteLine("GAME OVER");
        }

        public void PlayerHasWon()
        {
            Console.WriteLine("YOU WON");
        }

        public void TimeIncrement()
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame)
            {
                return;
            }

            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Date(), 1);
        }

        public void SupplyReduce()
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame || _gameState.IsDocked)
            {
                return;
            }

            // With SupplyConsumption 1 and a modifier of 1, each tick drains 0.01, so a full unit
            // of supply lasts 100 ticks.
            var suppliesDrained = (_characterService.CurrentCharacter.SupplyConsumption * _config.SupplyConsumptionModifier) / 100.0f;

            _characterService.CurrentCharacter.PercentageThroughSupply -= suppliesDrained;

            if (_characterService.CurrentCharacter.PercentageThroughSupply <= 0f)
            {
                // When the current unit runs out, one Supplies unit is used and the gauge refills
                // to 1.0; with none left, the gauge stays at 0 and Hunger rises by one on every
                // further tick.
                if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.Supplies()))
                {
                    _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Supplies(), -1);
                    _characterService.CurrentCharacter.PercentageThroughSupply = 1.0f;
                }
                else
                {
                    _characterService.CurrentCharacter.PercentageThroughSupply = 0.0f;
                    _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hunger(), 1);
                }
            }

            // Hunger is cleared whenever any supplies remain, but not on the tick that uses the
            // last unit, because by then none are left.
            if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.Supplies()))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hunger(), 0);
            }

            _characterObservable.SuppliesChange(_characterService.CurrentCharacter.PercentageThroughSupply);
        }

        public void FuelReduction(float deltaTime)
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame)
            {
                return;
            }

            // This works like the supply drain but scales by deltaTime, is not skipped while
            // docked, and an empty tank adds no penalty beyond staying at 0.
            var fuelDrained = (_characterService.CurrentCharacter.FuelConsumption * _config.FuelConsumptionModifier) / 100.0f;

            _characterService.CurrentCharacter.PercentageThroughFuel -= fuelDrained * deltaTime;

            if (_characterService.CurrentCharacter.PercentageThroughFuel <= 0f)
            {
                if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.Fuel()))
                {
                    _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Fuel(), -1);
                    _characterService.CurrentCharacter.PercentageThroughFuel = 1.0f;
                }
                else
                {
                    _characterService.CurrentCharacter.PercentageThroughFuel = 0.0f;
                }
            }
            _characterObservable.FuelChange(_characterService.CurrentCharacter.PercentageThroughFuel);
        }

        public void HeatIncrease(int heatIncrease)
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame || heatIncrease == 0)
            {
                return;
            }

            // Heat is capped at 120; a zero increase returns early without notifying observers.
            _characterService.CurrentCharacter.Heat = Math.Min(120, _characterService.CurrentCharacter.Heat + heatIncrease);
            _characterObservable.HeatChange(_characterService.CurrentCharacter.Heat);

        }

        public void HeatDecrease()
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame)
            {
                return;
            }

            // Cooling removes one point per dissipation period and never goes below 0.
            _characterService.CurrentCharacter.Heat = Math.Max(0, _characterService.CurrentCharacter.Heat - 1);
            _characterObservable.HeatChange(_characterService.CurrentCharacter.Heat);
        }

        public void TerrorIncrease()
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame)
            {
                return;
            }

            if (_gameState.IsDocked)
            {
                return;
            }

            int terrorIncrease = 1;
            if (_characterService.CurrentCharacter.Heat > _config.HeatThreshold)
            {
                // The cast truncates, so a multiplier of 2.5 adds 2 terror per period, and any
                // multiplier below 1 adds nothing while above the heat threshold.
                terrorIncrease = (int)(terrorIncrease * _config.ThermalTerrorMultiplier);
            }

            int level = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Terror()) + terrorIncrease;
            int conditionLevel = 0;

            // Whole hundreds roll over into Condition: terror 99 plus 2 gives 101, which becomes
            // terror 1 and condition +1. A level of exactly 100 is kept, because the test is
            // strictly greater than 100.
            if (level > 100)
            {
                conditionLevel = level / 100;
                level %= 100;
            }

            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Terror(), level);

            if (conditionLevel != 0)
            {
                _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Condition(), conditionLevel);
            }
        }
        
        public void ResetTerror()
        {
        }
    }
}
