/*
 * Keeps a wrath score per target for one agent and turns it into the agent's opponent. Wrath rises
 * from weapon hits through TakeDamage and from periodic checks driven by the game's tick stream.
 * Both paths filter library provocations by tags, qualities and conditions, call AddWrath, then
 * call CalculateOpponent. Init must run first, because it creates the wrath table and the tick
 * subscription that OnDestroy disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class WrathBehaviour : MonoBehaviour
    {
        private ITime _time;
        private IWrathLibrary _wrathLibrary;
        private ILocomotiveService _playerController;
        private AgentController _agentController;
        /// <summary>
        /// Wrath per target object, held in 0..100; entries for destroyed objects are removed in
        /// CalculateOpponent.
        /// </summary>
        private Dictionary<GameObject, int> _currentWrath;
        private IQualityRepository _qualityRepository;
        private ICharacterService _characterService;
        private IDisposable _subscription;
        private IGameState _gameState;

        public void Init(ITime time, IWrathLibrary wrathLibrary, ILocomotiveService playerController, IQualityRepository qualityRepository, ICharacterService characterService, IConfiguration configuration, IGameState gameState)
        {
            _currentWrath = new Dictionary<GameObject, int>();
            _time = time;
            _wrathLibrary = wrathLibrary;
            // Buffer batches the ticks by configuration.ProvocationTime, so WrathCheck runs once
            // per emitted batch rather than on every tick.
            _subscription = _time.WhenTicks.Buffer(configuration.ProvocationTime).Subscribe(x => { WrathCheck(); });
            _playerController = playerController;
            // The agent's own controller supplies its tags, its hull percentage and its opponent.
            _agentController = GetComponent<AgentController>();
            _qualityRepository = qualityRepository;
            _characterService = characterService;
            _gameState = gameState;
        }

        void OnDestroy()
        {
            _subscription.Dispose();
        }

        public void TakeDamage(int damage, Actor actor)
        {
            // Only HitByWeapon provocations whose OriginTags share a tag with this agent apply.
            foreach (Provocation provocation in _wrathLibrary.GetProvocitations(ProvocationEvent.HitByWeapon))
            {
                if (provocation.OriginTags.AnyIntersect(_agentController.Tags))
                {
                    bool attackerCounts = true;

                    // With IgnoreIfSameTags set, an attacker sharing any tag with this agent adds
                    // no wrath.
                    if (provocation.IgnoreIfSameTags)
                    {
                        attackerCounts = !_agentController.Tags.AnyIntersect(actor.Tags);
                    }

                    if (attackerCounts && provocation.QualityCheck(_qualityRepository, _characterService.CurrentCharacter))
                    {
                        var context = new AgentContext()
                        {
                            Agent = gameObject, 
                            Opponent = actor.gameObject,
                            PercentageHullRemaining = _agentController.GetHullPercent()
                        };
                        
                        if (provocation.ConditionCheck(context))
                        {
                            // Wrath scales with damage: Severity 2 and 15 damage add 30, subject
                            // to the limit and the 0..100 clamp in AddWrath.
                            AddWrath(actor.gameObject, provocation.Severity * damage, provocation.WrathLimit);
                        }
                    }
                }
            }
            
            // Runs even when nothing was added, so a hit can still switch or clear the opponent.
            CalculateOpponent();
        }
        
        void WrathCheck()
        {
            if (_gameState.ReturningToTitleScreen.Value)
            {
                Destroy(gameObject);
            }
            // The candidates are the actors of the agent's current node graph plus the player,
            // copied into a new list so that adding the player leaves the graph's collection
            // unchanged.
            var actorList = new List<Actor>(GetComponent<AgentController>().GetCurrentNodeGraph().Actors);
            actorList.Add(_playerController.PlayerActor);
            foreach (Provocation provocation in _wrathLibrary.GetProvocitations(ProvocationEvent.Periodic))
            {
                if(provocation.OriginTags.Intersect(_agentController.Tags).Any())
                {
                    foreach (var actor in actorList)
                    {
                        if (_agentController == null || actor == null)
                        {
                            Debug.Log("Actor or Agent was null");
                            continue;
                        }
                        // A target must differ from this agent, share a TargetTags tag and sit
                        // strictly closer than Distance, measured in 3D.
                        if (actor != _agentController &&
                            provocation.TargetTags.Intersect(actor.Tags).Any() &&
                            Vector3.Distance(actor.transform.position, _agentController.transform.position) <
                            provocation.Distance)
                        {
                            if (provocation.QualityCheck(_qualityRepository, _characterService.CurrentCharacter))
                            {
                                var context = new AgentContext()
                                {
                                    Agent = gameObject, 
                                    Opponent = actor.gameObject,
                                    PercentageHullRemaining = _agentController.GetHullPercent()
                                };
                                if (provocation.ConditionCheck(context))
                                {
                                    // Periodic wrath adds Severity once per check for each
                                    // qualifying target, without damage scaling.
                                    AddWrath(actor.gameObject, provocation.Severity, provocation.WrathLimit);
                                }
                            }
                        }
                    }
                }
            }

            CalculateOpponent();
        }

        /// <summary>
        /// A new target starts at 0. The limit only blocks adding once it has been reached, so one
        /// add can overshoot it: limit 50, wrath 40 and amount 30 give 70. The result is clamped to
        /// 0..100 whatever the limit, so negative amounts lower wrath but never below 0.
        /// </summary>
        public void AddWrath(GameObject gameObject, int amount, int limit)
        {
            if (!_currentWrath.ContainsKey(gameObject))
            {
                _currentWrath.Add(gameObject, 0);
            }

            if (_currentWrath[gameObject] >= limit)
            {
                return;
            }
            
            _currentWrath[gameObject] += amount;
            
            _currentWrath[gameObject] = Mathf.Clamp(_currentWrath[gameObject], 0, 100);
        }

        /// <summary>
        /// Highest wrath wins; ties keep the first one found, and only positive wrath counts. A set
        /// opponent must have a wrath entry, or the lookup throws. Destroyed objects lose theirs.
        /// </summary>
        public void CalculateOpponent()
        {
            // Unity reports destroyed objects as null. The keys are copied with ToList because
            // removing from a dictionary while enumerating it throws.
            foreach (var gone in _currentWrath.Keys.Where(x => x == null).ToList()) _currentWrath.Remove(gone);
            GameObject highestWrathTarget = null;
            int highestWrath = 0;
            foreach (var wrath in _currentWrath)
            {
                if (wrath.Value > highestWrath)
                {
                    highestWrath = wrath.Value;
                    highestWrathTarget = wrath.Key;
                }
            }
            
            
            //If no enemy, use highest wrath
            if (_agentController.CurrentOpponent == null)
            {                
                // A new opponent is taken only once some target's wrath reaches 20.
                if (highestWrath >= 20)
                {
                    _agentController.SetOpponent(highestWrathTarget);
                }
            }
            else
            {
                //If there's an enemy, check how high the enemy's wrath is.

                var currentOpponentWrath = _currentWrath[_agentController.CurrentOpponent];
                
                //If another opponent's wrath is higher than the current opponent's
                
                if (currentOpponentWrath < highestWrath)
                {
                    // Switches only when another target strictly exceeds the current opponent's
                    // wrath.
                    _agentController.SetOpponent(highestWrathTarget);
                }

                // A highest wrath of 0 means no target holds positive wrath, so the opponent is
                // cleared.
                if (highestWrath == 0)
                {
                    _agentController.SetOpponent(null);
                }
            }
        }
    }
}
