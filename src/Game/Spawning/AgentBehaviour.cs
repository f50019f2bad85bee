/*
 * Controls an agent's lifetime in a spawned scene. Zenject injects the configuration, player,
 * logger and other services. RegisterConfiguration supplies the agent asset and owning
 * SceneBehaviour, and must run before the range checks, which read SceneBehaviour. Range is the
 * player distance against a despawn radius derived from scene size and spawn distance.
 * ShouldDespawn adds the condition that the AgentController has no current passion, and Despawn
 * unregisters, disposes the timer and destroys the object.
 */
using System;
using Priderel.Core.DataInterfaces;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using UnityEngine;
using Zenject;
using ILogger = Galdelio.Assets.Code.Galdelio.Utilities.Logging.ILogger;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
  public class AgentBehaviour : MonoBehaviour
  {
    
    /// <summary>
    /// Filled by Zenject injection, not by a constructor, so these are unset until injection has
    /// run.
    /// </summary>
    [Inject] private IConfiguration _configuration;
    [Inject] private ILocomotiveService _player;
    [Inject] private IQualityRepository _qualityRepository;
    [Inject] private ICharacterService _characterService;
    [Inject] private ILogger _logger;
    
    public SceneBehaviour SceneBehaviour { get; set; }
    public Agent AgentInfo { get; set; }
    [HideInInspector] public string FlockUniqueId;
    public IDisposable Timer { get; set; }
    
    private AgentController _agentController;
    public void Awake()
    {
      // Looks for the controller on this object first, then among children; one must exist because
      // it is used immediately.
      _agentController = GetComponent<AgentController>() ?? GetComponentInChildren<AgentController>();
      _agentController.StoreAgentBehaviourReference(this);
    }

    public void RegisterConfiguration(Agent agentInfo, SceneBehaviour sceneBehaviour)
    {
      AgentInfo = agentInfo;
      SceneBehaviour = sceneBehaviour;
    }

    /// <summary>
    /// True for an agent with no passion beyond the despawn distance, which Despawn then destroys.
    /// </summary>
    public bool ShouldDespawn()
    {
        if (_agentController.CurrentPassion == null && OutOfRange())
        {
          _logger.Log("Agent beyond despawn distance and has no passion");
          return true;
        }
        
        return false;
    }

    float DistanceToPlayer()
    {
      // Vector2.Distance ignores z, so only horizontal-plane separation from the player counts.
      return Vector2.Distance(transform.position, _player.PlayerTransform.position);
    }

    int DespawnDistance()
    {
      var despawnMultiple = 2;
      // Twice the scene radius plus the configured spawn distance: radius 10 and spawn distance 15
      // give 35.
      var distance = despawnMultiple * SceneBehaviour.ScenesData.Radius + _configuration.SpawnDistance;
      
      return distance;
    }

    bool OutOfRange()
    {
      return DistanceToPlayer() > DespawnDistance();
    }

    /// <summary>
    /// Returns whether the agent was out of range and so destroyed.
    /// </summary>
    public bool Despawn()
    {
      if (OutOfRange())
      {
        // The controller leaves the node graph before destruction.
        _agentController.NodeGraphUnregister();
        // Disposing Timer ends whatever it holds, which Destroy does not do by itself.
        if (Timer != null)
        {
          Timer.Dispose();
        }
        Destroy(gameObject);
        return true;
      }
      return false;
    }
  }
}
