/*
 * Root component of each procedurally placed scene. It sizes a trigger that starts spawning when
 * the player comes within spawn distance, can show a random entrance message, and receives its
 * scene data from the loader through SceneDataHandover. When placement is pending, handover puts
 * the locomotive at the saved port. Once placement is done it runs DelayedStart, which positions
 * parallax layers, registers the node graph and binds every landmark to the saved scene data. Each
 * landmark's discovered flag is restored from saved data and written back whenever it becomes
 * true.
 */
using System;
using System.Collections;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Handlers;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UniRx;
using UnityEngine;
using Zenject;
using LinqExtensions = ModestTree.LinqExtensions;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts
{
  [DisallowMultipleComponent]
  public class SceneBehaviour : MonoBehaviour
  {
    [Inject] private IPlaytestService _playtestService = null;
    [Inject] private IConfiguration _configuration = null;
    [Inject] private ISpawnService _spawnService = null;
    [Inject] private MetaNodeGraph _metaNodeGraph = null;
    [Inject] private ILocomotiveService _locomotiveService = null;
    [Inject] private ICharacterService _characterService = null;
    [Inject] private IChartController _chartController = null;
    [Inject] private IOnScreenMessageService _onScreenMessageService = null;
    [Inject] private IStoryletController _storyletController = null;
    [Inject] private IFooterController _footerController = null;
    
    public SceneData ScenesData;
    [HideInInspector]
    public GaldelioScene GaldelioScene;

    public LandmarkBehaviour[] Landmarks;
    public AI.NodeGraph NodeGraph;

    public IDisposable Timer { get; set; }

    public int SpawnRate { get; set; }

    public System.Collections.Generic.List<string> Tags { get; set; }

    private const string LAYER_NAME = "SceneRootObject";

    [HideInInspector] public bool FinishedStartup = false;

    private CircleCollider2D _circleCollider2D;

    [HideInInspector]
    public bool PreviewChartImage = false;

    public void Awake()
    {
      gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);

      _circleCollider2D = gameObject.AddComponent<CircleCollider2D>();
      // The trigger extends past the scene's own radius by the spawn distance. With SpawnDistance
      // 50 and Radius 100, the player starts spawning 150 units from the centre.
      _circleCollider2D.radius = _configuration.SpawnDistance + ScenesData.Radius;
      _circleCollider2D.isTrigger = true;

      if (ScenesData.EntranceMessages != null && ScenesData.EntranceMessages.Any())
      {
        var newObj = new GameObject("Message trigger");
        var transform = newObj.GetComponent<Transform>();
        transform.SetParent(this.transform);
        transform.localPosition = Vector3.zero;

        var script = newObj.AddComponent<MessageHandler>();
        // Integer Random.Range excludes the upper bound, so any index from 0 to Count minus 1 can
        // be picked. The message is chosen once in Awake, not on each entry.
        var randomMessage = ScenesData.EntranceMessages[UnityEngine.Random.Range(0, ScenesData.EntranceMessages.Count())];
        script.Init(ScenesData.Radius, () => { _onScreenMessageService.Display(randomMessage, false); });
      }
    }

    public virtual void OnTriggerEnter2D(Collider2D other) {

      // Only objects carrying the player agent tag start a spawn attempt, and the service is
      // passed this scene.
      if (other.gameObject.tag != AgentTag.Player.ToString())
        return;

      _spawnService.TrySpawn(this);
    }

    public void SceneDataHandover(GaldelioScene scene)
    {
      GaldelioScene = scene;
      Tags = scene.Tags;
      SpawnRate = scene.SpawnRate;

      if (_characterService.CurrentCharacter.PlayerAwaitingPlacement) // We need to assign locomotive to a port
      {
        // Search for Port with matching SaveID, I dont expect this to return null ever with error/offset code in place
        var portToSpawnAt = Landmarks.FirstOrDefault(x =>
          x.InstanceId == _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId);

        if (portToSpawnAt != null)
        {
          // The locomotive takes the port's position and its z rotation. The starting event,
          // footer and chart are then set up, in that order.
          _locomotiveService.CreateLocomotive(portToSpawnAt.transform.position,
            portToSpawnAt.transform.eulerAngles.z);

          _storyletController.CheckForStartingEvent();

          _footerController.DisplayFooter();
          _chartController.Initialise();
        }
      }

      // The flag is checked again after the placement block. While it stays set,
      // WaitForPlayerInstantiation polls it every frame and calls DelayedStart only once it
      // clears, so landmarks are bound after placement.
      if (_characterService.CurrentCharacter.PlayerAwaitingPlacement)
      {
        StartCoroutine(WaitForPlayerInstantiation());
      }
      else
      {
        DelayedStart();
      }
    }

    private IEnumerator WaitForPlayerInstantiation()
    {
      while (_characterService.CurrentCharacter.PlayerAwaitingPlacement)
      {
        yield return null;
      }
      
      DelayedStart();
    }

    public void SetupLandmarks()
    {
      LinqExtensions.ForEach(Landmarks, CheckForLandmarkOnCharacter); // This will build the GaldelioScene.Landmarks section if they havent been discovered yet or set them
    }

    public LandmarkBehaviour GetLandmarkBehaviour(string id)
    {
      return Landmarks.FirstOrDefault(x => x.InstanceId == id);
    }

    public void CheckForLandmarkOnCharacter(LandmarkBehaviour landMark)
    {
      // A saved entry restores the flag first. In both branches, a subscription saves the landmark
      // whenever the flag turns true. A UniRx ReactiveProperty emits its current value on
      // subscribe, so a landmark restored as discovered is saved again at once.
      var landmarkOnDisk = GaldelioScene.Landmarks.FirstOrDefault(x => x.InstanceId == landMark.InstanceId);
      
      if (landmarkOnDisk != null)
      {
        landMark.SetDiscoveryOnSceneLoad(landmarkOnDisk.IsDiscovered);
        
        landMark.IsDiscovered
          .Where(x => x == true)
          .Subscribe(_ => SaveLandmarkToCharacter(landMark));
        
        return;
      }
      
      // <- hasn't been discovered yet
      GaldelioScene.Landmarks.Add(new Landmark(landMark));
      
      landMark.IsDiscovered
        .Where(x => x == true)
        .Subscribe(_ => SaveLandmarkToCharacter(landMark));
      
      return;
    }
    
    public void SaveLandmarkToCharacter(LandmarkBehaviour landmarkBehaviour)
    {
      // Adds an entry when none matches the instance id; otherwise copies the current flag onto
      // the saved entry.
      var landMark = GaldelioScene.Landmarks.FirstOrDefault(x => x.InstanceId == landmarkBehaviour.InstanceId);
      
      if (landMark == null )
      {
        GaldelioScene.Landmarks.Add(new Landmark(landmarkBehaviour));
        
        return;
      }
      
      landMark.IsDiscovered = landmarkBehaviour.IsDiscovered.Value;
    }
    
    private void Start()
    {
      if (_playtestService.Playtesting())
      {
        _playtestService.InitialisePlaytesting(this);
      }
    }

    public void DelayedStart()
    {
      // FinishedStartup stays false while layers, the node graph and landmarks are set up, so
      // readers can tell when a scene is only partly started.
      FinishedStartup = false;
      var layers = GetComponentsInChildren<ParallaxLayer>();
      LinqExtensions.ForEach(layers, x => x.InitPosition());

      if(NodeGraph != null)
      {
        _metaNodeGraph.RegisterSceneNodeGraph(this);
      }

      // GaldelioScene is null until SceneDataHandover runs, so landmarks are skipped without it.
      if (GaldelioScene != null)
      {
        SetupLandmarks();
      }

      FinishedStartup = true;
    }

    public void UnloadScene()
    {
      // Unloads, asynchronously, the whole Unity scene this root belongs to.
      UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(gameObject.scene);
    }

    private void OnDrawGizmos()
    {
      if (ScenesData != null)
      {
        GizmoHelper.DrawCircleGizmo(transform, ScenesData.Radius, Color.red);
        
        if (PreviewChartImage && ScenesData.ChartImage != null)
        {
          Texture2D chartImage = ScenesData.ChartImage;
          // The chart image is drawn at ten times its pixel size, centred on the origin, with a
          // negative height that flips it. A 64 by 32 image gives a rect starting at (-320, 160)
          // that is 640 wide and -320 high.
          Rect rect = new Rect((-chartImage.width * 10)/2, (chartImage.height * 10)/2,
            chartImage.width * 10, -chartImage.height * 10);
          
            Gizmos.DrawGUITexture(rect, chartImage);
        }
      }
    }
  }
}
