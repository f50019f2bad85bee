/*
 * Runs the scout action. A scout key press, subscribed in InitScoutService, calls LaunchScout.
 * LaunchScout checks supplies and the equipped scout, deducts the scout's cost, starts a timer and
 * spawns an animation at the player. When the timer fires, ScoutArrives uses GetLandmarks to find
 * nearby undiscovered landmarks in the current region and hands any it finds to the footer and
 * chart controllers. ScoutIsScouting is set at launch and cleared on arrival, so only one scout is
 * out at a time. Returning to the title screen disposes the key subscription and any pending
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using Priderel.Core.Result;
using Priderel.Presentation.Enums;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using TMPro;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class ScoutService : IScoutService
    {
        private readonly IPlayerInput _playerInput;
        private readonly ILocomotiveService _locomotiveService;
        private readonly IFooterController _footerController;
        private readonly IChartController _chartController;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IConfiguration _configuration;
        private readonly IScoutLibrary _scoutLibrary;
        private readonly ISFXService _sfxService;
        private readonly IOnScreenMessageService _onScreenMessageService;
        private readonly IRandomUtility _randomUtility;
        private readonly IGameState _gameState;

        /// <summary>
        /// Set by BindHotkeys. DisposeOfScoutService disposes it directly, so InitScoutService has
        /// to have run first.
        /// </summary>
        private IDisposable _disposable;
        /// <summary>
        /// Holds the pending arrival timer of the latest launch. It stays null until the first
        /// launch, hence the null-conditional dispose.
        /// </summary>
        private IDisposable _scoutTimer;

        public ScoutService(IPlayerInput playerInput, ILocomotiveService locomotiveService,
            IFooterController footerController, IChartController chartController, ICharacterService characterService,
            IWellKnownQualityProvider wellKnownQualityProvider, IWorldDataRepository worldDataRepository,
            IConfiguration configuration, IScoutLibrary scoutLibrary, ISFXService sfxService,
            IOnScreenMessageService onScreenMessageService, IRandomUtility randomUtility, IGameState gameState)
        {
            _playerInput = playerInput;
            _locomotiveService = locomotiveService;
            _footerController = footerController;
            _chartController = chartController;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _worldDataRepository = worldDataRepository;
            _configuration = configuration;
            _scoutLibrary = scoutLibrary;
            _sfxService = sfxService;
            _onScreenMessageService = onScreenMessageService;
            _randomUtility = randomUtility;
            _gameState = gameState;
        }

        public void InitScoutService()
        {
            BindHotkeys();

            _gameState.ReturningToTitleScreen.BindSingleTrigger(() => 
            {
                DisposeOfScoutService();
            },true);

           
        }

        private void BindHotkeys()
        {
            // Only key-down events for the Scout option pass the filter, and each one calls
            // LaunchScout, which applies its own guards.
            _disposable = _playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Scout)
                .Subscribe(y => { LaunchScout(); });
        }

        private void DisposeOfScoutService()
        {
             _disposable.Dispose();
             _scoutTimer?.Dispose();
             // Clearing the flag lets scouting work again later, because the disposed timer will
             // never run ScoutArrives to clear it.
             ScoutIsScouting = false;
        }

        public bool ScoutIsScouting { get; set; }

        public void LaunchScout()
        {
            // No scout is launched while time is stopped or the debug screen is open, and nothing
            // is shown to the player.
            if (_gameState.TimeStopped || _gameState.InDebugScreen) return;

            // The launch is refused only when no whole supply remains and the partial percentage
            // does not exceed the cost. For example, with 0 supplies, a cost of 25 and 25 percent
            // left, it blocks; with 1 supply it goes ahead whatever the percentage.
            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Supplies()) <= 0 && _characterService.CurrentCharacter.PercentageThroughSupply <= _configuration.SuppliesConsumedByScout)
            {
                _onScreenMessageService.Display("You do not have enough supplies!");
                return;
            }

            var scoutResult = GetScout();

            // The result is tested directly. A Success from GetScout takes this branch with its
            // Scout in Content; a Failure falls to the else and shows its Message.
            if (scoutResult)
            {
                // This check comes after GetScout but before the supply deduction, so pressing
                // again while a scout is out costs nothing and shows nothing.
                if (ScoutIsScouting)
                {
                    return;
                }

                _characterService.CurrentCharacter.PercentageThroughSupply -= _configuration.SuppliesConsumedByScout;

                var timeTaken  = scoutResult.Content.TimeTaken;

                // The timer is kept so that returning to the title screen disposes a scout still
                // in flight.
                _scoutTimer = Observable.Timer(TimeSpan.FromSeconds(timeTaken)).Subscribe(x =>
                {
                    // Arrival uses the Scout captured at launch, so changing the equipped scout
                    // meanwhile does not change this search.
                    ScoutArrives(scoutResult.Content);
                });

                SpawnAnimation(scoutResult.Content.AnimationPrefab, false);

                ScoutIsScouting = true;
            }
            else
            {
                _onScreenMessageService.Display(scoutResult.Message);
            }
        }

        public void ScoutArrives(Scout scout)
        {
            var maxSearchRadius = scout.SearchRadius;
            var findLimit = scout.ReturnedLandmarks;

            var theThingThatWasFound = GetLandmarks(maxSearchRadius, findLimit);

            if (theThingThatWasFound.Count == 0)
            {
                _onScreenMessageService.Display(scout.NothingFound);
            }
            else
            {

                _onScreenMessageService.Display(scout.SomethingFound);

                _footerController.ChartNotificationAdd(theThingThatWasFound.Count);

                _chartController.ScoutDiscover(theThingThatWasFound);
            }


            ScoutIsScouting = false;
        }


        /// <summary>
        /// Collects undiscovered landmarks in the current region that lie within searchRadius of
        /// the player, up to findLimit. Scenes are visited in segment order and each scene's
        /// candidates are sorted nearest first, so the cap fills scene by scene rather than by
        /// overall distance. With a limit of 2, a first scene holding landmarks at 3 and 5 units
        /// and a later one at 1 unit, the two from the first scene are returned. A limit of 0 or
        /// less returns an empty list.
        /// </summary>
        public List<LandmarkData> GetLandmarks(float searchRadius, int findLimit)
        {
            var region = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion();

            var numberToFind = 0;

            var foundLandmarks = new List<LandmarkData>();

            foreach (var pair in region.Segments)
            {
                var scenes = pair.Value.GetAllScenes();

                foreach (var theScene in scenes)
                {
                    var sceneData = _worldDataRepository.GetScene(theScene);

                    if (sceneData != null)
                    {
                        // A landmark's position is its local position plus the scene position. The
                        // distance is taken in 2D, so z is ignored. Landmarks of type None never
                        // count.
                        foreach (var landmark in sceneData.LandmarkDatas.Where(x => x.Type != LandmarkType.None &&
                                                                                    Vector2.Distance(
                                                                                        _locomotiveService.PlayerTransform
                                                                                            .position,
                                                                                        x.LocalPosition + theScene.Position) <=
                                                                                    searchRadius)
                            .OrderBy(x => Vector2.Distance(_locomotiveService.PlayerTransform.position,
                                x.LocalPosition + theScene.Position)))
                        {

                            // This break leaves only the current scene's loop. Every later scene
                            // breaks on its first candidate, so nothing more is added.
                            if (numberToFind >= findLimit)
                            {
                                break;
                            }

                            var landmarkId = landmark.ID;

                            // Landmarks already discovered in this scene, matched by instance id,
                            // or already on the chart are skipped without using up the limit.
                            if(theScene.Landmarks.Any(x => x.InstanceId == landmarkId && x.IsDiscovered ))
                            {
                                continue;
                            }

                            if (_chartController.LandmarksFound.Any(x => x.ID == landmark.ID))
                            {
                                continue;
                            }

                            numberToFind++;

                            foundLandmarks.Add(landmark);
                        }
                    }
                }
            }

            return foundLandmarks;
        }

        /// <summary>
        /// Takes the first equipped possession in the scout slot and looks up its Scout by quality
        /// id. A missing possession and a missing library entry give the same failure message.
        /// </summary>
        private Result<Scout> GetScout()
        {
            var scout = _characterService.GetPossessionsForSlot(_wellKnownQualityProvider.Scout()).FirstOrDefault(x => x.EquipmentStatus == EquipmentStatus.Equipped);

            if (scout == null)
            {
                return Result<Scout>.Failure("We have no scout on board!");
            }

            var scoutData = _scoutLibrary.GetByQualityId(scout.Id);

            if (scoutData != null)
            {
                return Result<Scout>.Success(scoutData);
            }
            
            return Result<Scout>.Failure("We have no scout on board!");
        }

        /// <summary>
        /// Does nothing if the scout has no prefab. Otherwise it places an instance at the player,
        /// turns it about z by the random float times 360 degrees, and starts the prefab's
        /// ScoutAnimation, which must be present for the call to work.
        /// </summary>
        private void SpawnAnimation(GameObject prefab, bool returning)
        {
            if (prefab != null)
            {
                var animation = UnityEngine.Object.Instantiate(prefab);

                animation.transform.position = _locomotiveService.PlayerTransform.position;

                animation.transform.rotation =
                    Quaternion.Euler(0f, 0f, _randomUtility.RandomFloat() * 360f);

                animation.GetComponent<ScoutAnimation>().StartAnimation(returning, _locomotiveService.PlayerTransform);
            }
        }
    }
}
