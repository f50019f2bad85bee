/*
 * Creates and manages the player's ship in the scene and reacts to combat. CreateLocomotive spawns
 * the player controller and fits it with a ship model chosen from the character's current
 * locomotive quality; SwitchLocomotive destroys the old model and fits a new one. HostileAgents is
 * a reactive count, and each set notifies a handler. That handler enters combat when the count is
 * above 0 and leaves it at 0 or below, granting or clearing InCombat and switching to or from a
 * random combat track of the current region. Pathfinding helpers look up the node graph and the
 * nearest node at the player's position.
 */
using UnityEngine;
using Zenject;
using System;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Presentation.PresentationData;
using JetBrains.Annotations;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Player;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using Galdelio.Assets.Code.Galdelio.AI;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class LocomotiveService : ILocomotiveService
    {
        private readonly ICharacterService _characterService;
        private readonly PrefabFactory<PlayerController> _playerPrefabFactory;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IRandomUtility _randomUtility;
        private readonly IMusicService _musicService;
        private readonly PrefabFactory<LocomotiveProperties> _locoPrefabFactory;
        private readonly MetaNodeGraph _metaNodeGraph;
        /// <summary>
        /// PlayerTransform returns null until CreateLocomotive has created the player.
        /// </summary>
        private PlayerController _player;
        private LocomotiveProperties _loco;
        /// <summary>
        /// Records whether combat has already been entered, so repeated counts above 0 do not
        /// restart the track.
        /// </summary>
        private bool _engagedInCombat;
        private ReactiveProperty<int> _hostileAgents = new IntReactiveProperty(0);
        
        private static class PrefabLocations
        {
            public const string Controller = "Prefabs/Player/PlayerController";
            public const string Locomotives = "Prefabs/Player/Locomotives/";
            public const string DefaultLocomotive = "defaultship";
        }

        public LocomotiveService(
            ICharacterService characterService, 
            PrefabFactory<PlayerController> playerPrefabFactory,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IWorldDataRepository worldDataRepository, IRandomUtility randomUtility, IMusicService musicService, 
            PrefabFactory<LocomotiveProperties> locoPrefabFactory, MetaNodeGraph metaNodeGraph)
        {
            _characterService = characterService;
            _playerPrefabFactory = playerPrefabFactory;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _worldDataRepository = worldDataRepository;
            _randomUtility = randomUtility;
            _musicService = musicService;
            _locoPrefabFactory = locoPrefabFactory;
            _metaNodeGraph = metaNodeGraph;
            // Subscribing pushes the current value of 0 at once, which calls ToggleCombat(false).
            // With _engagedInCombat false that does nothing, so no character is needed yet.
            _hostileAgents.Subscribe(x => ToggleCombat(x > 0));
        }

        public PlayerController PlayerActor => _player;
        public Transform PlayerTransform => _player == null ? null : _player.Trans;
        public PlayerMomentum PlayerMomentum => _player.CurrentMomentum;

        public void SetNameAndWarp(string name)
        {
            _player.WarpPortName = name;
            _player.TryToWarp();
        }

        public int HostileAgents
        {
            get => _hostileAgents.Value;
            // Force-notifies even when the count is unchanged, and the _engagedInCombat check
            // keeps repeated values from replaying music. For example, 0 to 2 starts combat, 2 to
            // 3 does nothing, and 3 to 0 ends it.
            set => _hostileAgents.SetValueAndForceNotify(value);
        }

        /// <summary>
        ///     Behaviour triggered by an event
        ///     For example, plays music
        /// </summary>
        /// <param name="inCombat"></param>
        private void ToggleCombat(bool inCombat)
        {
            if (inCombat && !_engagedInCombat)
            {
                if (!_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.InCombat()))
                {
                    // InCombat is granted at 1 when the character does not yet hold it.
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.InCombat(), 1);
                }
                
                var possibleTracks =
                    _worldDataRepository.GetRegion(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion()).CombatTracks;

                // Uses the random utility to pick a track index between 0 and Count - 1.
                var track = possibleTracks[_randomUtility.WithinRange(0, possibleTracks.Count() - 1)];

                // This interrupt is stopped, and the previous music resumed, when the count drops
                // back to 0.
                _musicService.PlayInterrupt(track, true);
                _engagedInCombat = true;
                return;
            }

            if (inCombat == false && _engagedInCombat)
            {
                if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.InCombat()))
                {
                    // InCombat is cleared to 0 when the character holds it.
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.InCombat(), 0);
                }
                _musicService.StopInterruptAndResume();
                _engagedInCombat = false;
            }
        }

        /// <summary>
        /// The controller is created, the ship model fitted, and the player enabled at startingPos.
        /// Then only the z Euler angle is replaced by zRot, keeping x and y.
        /// </summary>
        public void CreateLocomotive([NotNull] Vector3 startingPos, float zRot)
        {
            _player = _playerPrefabFactory.Create(PrefabLocations.Controller);

            //Turn current locomotive into a model.
            var possessionPresentation = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            _loco = GetLocomotive(possessionPresentation);
            _player.AddLocomotive(_loco);

            _player.EnablePlayer(startingPos);

            Vector3 currentPlayerEuler = _player.transform.eulerAngles;
            _player.transform.eulerAngles = new Vector3(currentPlayerEuler.x, currentPlayerEuler.y, zRot);
        }

        public void ResetLocomotive()
        {
            _player.ResetPlayer();
        }

        /// <summary>
        /// The old ship model is destroyed and the model of the new quality attached.
        /// </summary>
        public void SwitchLocomotive(Quality newLoco)
        {
            // A null _loco, as before any ship exists, skips the destroy. The new model comes from
            // the character's own entry for newLoco via GetQuality.
            if (_loco != null)
            {
                UnityEngine.Object.Destroy(_loco.gameObject);
            }
            _loco = GetLocomotive(_characterService.GetQuality(newLoco));
            _player.AddLocomotive(_loco);
        }

        /// <summary>
        /// Looks the graph up at the player's position, so the player must exist. The result may be
        /// null, and GetNearestNode returns null in that case.
        /// </summary>
        public NodeGraph GetCurrentNodeGraph()
        {
            return _metaNodeGraph.GetGraphForPoint(_player.Trans.position);
        }

        public AStarNode GetNearestNode()
        {
            var graph = GetCurrentNodeGraph();
            if (graph == null) return null;
            return graph.GetClosestNode(_player.Trans.position);
        }

        /// <summary>
        /// Builds a path under the locomotives folder from the quality's ImageName; for example, an
        /// ImageName of "scout" gives "Prefabs/Player/Locomotives/scout". If Resources.Load finds
        /// nothing there, the defaultship path is used instead, and the factory creates from
        /// whichever path was chosen.
        /// </summary>
        private LocomotiveProperties GetLocomotive(PossessionPresentation locoQuality)
        {
            // look for a model that matches the ship name
            var path = PrefabLocations.Locomotives + locoQuality.ImageName;
            // if not, use the default
            var model = Resources.Load(PrefabLocations.Locomotives + locoQuality.ImageName);

            if (model == null)
            {
                path = PrefabLocations.Locomotives + PrefabLocations.DefaultLocomotive;
            }

            return _locoPrefabFactory.Create(path);
        }
    }
}
