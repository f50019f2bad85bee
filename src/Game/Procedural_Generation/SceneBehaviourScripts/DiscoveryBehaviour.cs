/*
 * Makes a storylet-linked discovery reachable while the player stands in its trigger, by
 * registering and unregistering it with the available-discoveries service. Loot discoveries also
 * despawn, either after a timeout or once the player is far enough away. Init must be called with
 * a storylet id before the trigger is used. A tick subscription advances a counter that the
 * despawn coroutine reads, and that subscription is disposed when the object is destroyed.
 * Returning to the title screen destroys the object too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Enums;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using UniRx;
using UnityEngine;
using Zenject;
using ILogger = Galdelio.Assets.Code.Galdelio.Utilities.Logging.ILogger;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts
{
  /// <summary>
  /// A discovery dynamically placed on the scene that may be added to one or many scenes. It contains less information such as potential spawn points and is more unique in nature.
  /// </summary>
  public class DiscoveryBehaviour : LandmarkBehaviour
  {
    [Inject] private IAvailableDiscoveries _availableDiscoveries = null;
    [Inject] private ILocomotiveService _locomotiveService = null;
    [Inject] private IConfiguration _config = null;
    [Inject] private IGameState _gameState = null;
    [Inject] private ITime _time = null;
    [Inject] private ILogger _logger = null;

    private int _storyletId;

    public DiscoveryInteraction.Type InteractionType;
    [Header("How long before the discovery will depsawn")]
    [Range(1,10)]
    public int TimeToDespawn;
    
    private bool _playerInCollider;
    private float _timer;
    private bool _waiting;
    private bool _hasBeenDestroyed = false;
    
    public bool Persists = false;
    
    private IDisposable _disposable;
    
    
    /// <summary>
    /// Resets the timer and flags and binds the title-screen teardown before the storylet check, so
    /// the binding exists even when the check fails and Init returns early.
    /// </summary>
    public void Init(int storyletId)
    {
      _hasBeenDestroyed = false;
      _gameState.ReturningToTitleScreen.BindSingleTrigger(DestroyOnReturnToTitleScreen, true);
      _storyletId = storyletId;
      _timer = 0;
      _waiting = false;

      // The check receives this behaviour along with the id. On failure it logs the scene name and
      // destroys only this component, leaving the game object in place.
      if(!_availableDiscoveries.CheckDiscoveryEventExists(storyletId, this))
      { 
        _logger.LogWarning($"Storylet Id does not match an event ({storyletId}) on scene {gameObject.scene.name}");
        Destroy(this);
        return;
      }

      if (InteractionType == DiscoveryInteraction.Type.Loot)
      {
        _waiting = true;
        // Ticks are grouped sixty at a time, and each full group adds one to the timer. With
        // TimeToDespawn at 3, the discovery is due to go after 180 ticks.
        _disposable = _time.WhenTicks.Buffer(60).Subscribe(x => { TimeIncrement(); });
        StartCoroutine(ShouldDespawn());
      }
    }

    /// <summary>
    /// _hasBeenDestroyed prevents a second Destroy call when HandleDestruction has already run or
    /// the trigger fires again.
    /// </summary>
    private void DestroyOnReturnToTitleScreen()
    {
      if (!_hasBeenDestroyed)
      {
        Destroy(gameObject);
        _hasBeenDestroyed = true;
      }
    }
    
    
    private void TimeIncrement()
    {
      _timer += 1;
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
      if (col.gameObject.HasTag(TagName.Player))
      {
        _playerInCollider = true;
        _availableDiscoveries.AddDiscovery(_storyletId, this);
      }
    }

    public void OnTriggerExit2D(Collider2D col)
    {
      if (col.gameObject.HasTag(TagName.Player))
      {
        _playerInCollider = false;
        // Removal is keyed on the pair of this behaviour and its storylet id, the same two values
        // AddDiscovery received.
        _availableDiscoveries.RemoveDiscovery(new KeyValuePair<DiscoveryBehaviour, int>(this, _storyletId));
      }
    }
    
    

    public void Discovered()
    {
      if (!IsDiscovered.Value)
      {
        IsDiscovered.SetValueAndForceNotify(true);
      }
    }

    public void HandleDestruction()
    {
      _hasBeenDestroyed = true;
      
      if(Application.isEditor)
      {
        DestroyImmediate(gameObject);
      }
      else
      {
        Destroy(gameObject);  
      }
    }

    private void OnDestroy()
    {
      if (_disposable != null)
      {
        _disposable.Dispose();
      }
    }

    /// <summary>
    /// Checks every 0.2 seconds and skips frames one by one while game time is stopped. The loop
    /// ends when either the counter reaches TimeToDespawn or the player is at least SpawnDistance
    /// away, and the object is then destroyed.
    /// </summary>
    private IEnumerator ShouldDespawn()
    {
      while (_waiting)
      {
        if (_gameState.TimeStopped)
        {
          yield return null;
          continue;
        }
        
        if (_timer >= TimeToDespawn)
        {
          _waiting = false;
          yield return null;
        }
        
        var distanceFromPlayer = Vector2.Distance(transform.position, _locomotiveService.PlayerTransform.position);
        
        if (distanceFromPlayer >= _config.SpawnDistance)
        {
          _waiting = false;
          yield return null;
        }

        yield return Yielders.Get(0.2f);
      }
      HandleDestruction();
    }
  }
}
