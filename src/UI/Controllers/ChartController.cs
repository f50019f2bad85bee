/*
 * Builds and maintains a chart window that shows every region, scene, scouted or discovered
 * landmark and scene connection of the current character's generated world, positioned by scaling
 * world positions with _relativeUnit. Initialise creates the window, binds the Chart key and a
 * per-frame update, lays out all regions, then hides the window, and returning to the title screen
 * disposes those subscriptions and destroys the window. LayoutRegion creates each region's object
 * and rings once but re-checks its scenes and landmarks on every call, so Display runs it again
 * each time the chart opens to pick up new data. Landmarks reported by ScoutDiscover wait in
 * LandmarksFound until LayoutLandMarks turns them into markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Chart;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Chart;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;
using Vectrosity;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers {
    public class ChartController : BaseClasses.Controller, IChartController {

        #region Injected Parameters

        private IGameState _gameState;
        private readonly IPresenterFactory<IChartPresenter> _chartPresenterFactory;
        private readonly ICharacterService _characterService;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IPlayerInput _playerInput;
        private readonly ILocomotiveService _locomotiveService;
        private readonly IUnityTime _unityTime;
        private readonly MetaNodeGraph _metaNodeGraph;

        #endregion

        #region Properties

        public List<LandmarkData> LandmarksFound { get; set; }

        #endregion

        #region Variables

        /// <summary>
        /// Created in Initialise, and every other method here assumes Initialise has already run.
        /// </summary>
        private IChartPresenter _chartWindow;
        /// <summary>
        /// Guards LayoutScene against creating a second marker for a scene, since LayoutRegion runs
        /// again on every Display.
        /// </summary>
        private List<GaldelioScene> _layedOutScenes;
        /// <summary>
        /// World-to-chart scale, e.g. a region at world position (200, 50) is placed at (20, 5) on
        /// the chart.
        /// </summary>
        private float _relativeUnit = 0.1f;
        /// <summary>
        /// Despite the name, this holds the landmark markers, used to refresh discovery status and
        /// to release the other markers when one is pressed.
        /// </summary>
        private List<ChartLandmarkObject> SceneObjects = new List<ChartLandmarkObject>();
        /// <summary>
        /// Keyed by region so each region's prefab and circles are created only on the first
        /// LayoutRegion call for it.
        /// </summary>
        private Dictionary<Region, ChartRegionObject> RegionObjects = new Dictionary<Region, ChartRegionObject>();
        /// <summary>
        /// Prevents a landmark from getting a second marker when LayoutLandMarks runs again.
        /// </summary>
        private List<LandmarkData> _layedOutLandmarks;
        private bool _firstTime;
        private bool regionView;
        private Texture2D _fogTexture;
        private float time;
        private Region _region;
        private IFooterController _footerController;
        private List<IDisposable> _disposables;

        #endregion

        /// <summary>
        /// Every VectorLine this controller creates: region backgrounds, inner rings and connection
        /// lines.
        /// </summary>
        public List<VectorLine> Lines = new List<VectorLine>();

        /// <summary>
        /// Widths assigned to VectorLine.lineWidth for region backgrounds and inner rings.
        /// </summary>
        private static class ChartSizes {
            public const int RegionRingThickness = 30;
            public const int InnerRingThickness = 10;
        }

        public ChartController( 
            IGameState gameState,
            IPresenterFactory<IChartPresenter> chartPresenterFactory,
            IWorldDataRepository worldDataRepository,
            ICharacterService characterService,
            IPlayerInput playerInput,
            ILocomotiveService locomotiveService,
            IUnityTime unityTime,
            MetaNodeGraph metaNodeGraph) {
            _gameState = gameState;
            _chartPresenterFactory = chartPresenterFactory;
            _worldDataRepository = worldDataRepository;
            _characterService = characterService;
            _playerInput = playerInput;
            _locomotiveService = locomotiveService;
            _unityTime = unityTime;
            _metaNodeGraph = metaNodeGraph;
        }

        /// <summary>
        /// Optional, since ToggleChart checks for null before touching the footer.
        /// </summary>
        public void SetFooter(IFooterController footerController) {
            _footerController = footerController;
        }

        public void RedrawAllFog() {
            foreach (var chartRegionObject in RegionObjects) {
                chartRegionObject.Value.RedrawFog();
            }
        }

        private void BindHotkeys() {
            // Only key-down events for the Chart option toggle the chart, and the subscription is
            // kept so DestroyChart can dispose it.
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Chart).Subscribe(y => ToggleChart()));
        }

        public void Initialise() {
            
            // Must exist before BindHotkeys and the update subscription add to it.
            _disposables = new List<IDisposable>();

            LandmarksFound = new List<LandmarkData>();

            BindHotkeys();

            // Puts the shared Vectrosity canvas below canvases with a higher sorting order.
            VectorLine.canvas.sortingOrder = -1;

            _chartWindow = _chartPresenterFactory.Create(Director.Chart, string.Empty);

            _layedOutLandmarks = new List<LandmarkData>();
            _layedOutScenes = new List<GaldelioScene>();

            // Tracks the player every frame, whether or not the chart is visible.
            _disposables.Add(Observable.EveryUpdate().Subscribe(x => UpdatePlayerPosition()));

            _chartWindow.GetCamera().Controller = this;

            _firstTime = true;

            // First layout of the world, so markers and fog exist before the chart is ever shown.
            foreach (Region generatedRegion in _characterService.CurrentCharacter.GeneratedWorld.Regions) {
                LayoutRegion(generatedRegion);
            }
            _chartWindow.CloseButton.SetOnClick(Close);


            // Starts the chart hidden and sets InChart to false, so the first toggle opens it.
            Close();

            _gameState.ReturningToTitleScreen.BindSingleTrigger(()=>DestroyChart());
        }

        /// <summary>
        /// Disposing the subscriptions stops the hotkey and per-frame callbacks from reaching the
        /// destroyed window.
        /// </summary>
        private void DestroyChart() {
            _disposables.ForEach(x=>x.Dispose());
            RegionObjects.Clear();
            SceneObjects.Clear();
            LandmarksFound.Clear();
            _chartWindow.Destroy();
        }

        private void LayoutRegion(Region region) {
            RegionData regionData = _worldDataRepository.GetRegion(region);

            ChartRegionObject chartRegionObject = null;

            // An existing region keeps its object and circles; only its scenes and landmarks are
            // re-checked below.
            if (RegionObjects.ContainsKey(region)) {
                chartRegionObject = RegionObjects[region];
            } else {
                GameObject chartRegionGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Chart/SceneRegion"));
                chartRegionObject =chartRegionGO.GetComponent<ChartRegionObject>();
                chartRegionObject.Setup(region, regionData, _relativeUnit, this);

                RegionObjects.Add(region,chartRegionObject);
                chartRegionGO.transform.parent = _chartWindow.GetSceneRoot();
                chartRegionGO.transform.localPosition = regionData.Position * _relativeUnit;

                // Background circle of radius regionData.Radius scaled to the chart, parented
                // without keeping world position so it centres on the region object.
                VectorLine background = _chartWindow.CreateCircle(true);

                background.MakeCircle(Vector3.zero, Vector3.back, regionData.Radius*_relativeUnit);
                background.lineWidth = ChartSizes.RegionRingThickness;
                background.Draw3D();
                background.GetMeshRenderer().sortingOrder = 5;
                background.SetParent(chartRegionObject.transform, false);
                Lines.Add(background);

                // Integer division, e.g. Radius 100 gives rings of 20 and 60 world units, drawn as
                // 2 and 6 on the chart; a Radius below 5 gives rings of size 0.
                int ringSize = regionData.Radius / 5;
                VectorLine ring = _chartWindow.CreateCircle(false);
                ring.MakeCircle(Vector3.zero, Vector3.back, ringSize * _relativeUnit);
                ring.lineWidth = ChartSizes.InnerRingThickness;
                ring.Draw3D();
                // Inner rings are parented to ChartView, whereas the background goes on the region
                // object's own transform.
                ring.SetParent(chartRegionObject.ChartView, false);
                Lines.Add(ring);

                Int32 ringSize2 = ringSize * 3;
                VectorLine ring2 = _chartWindow.CreateCircle(false);
                ring2.MakeCircle(Vector3.zero, Vector3.back, ringSize2 * _relativeUnit);
                ring2.lineWidth = ChartSizes.InnerRingThickness;
                ring2.Draw3D();
                ring2.SetParent(chartRegionObject.ChartView, false);
                Lines.Add(ring2);
            }

            foreach (var segment in region.Segments) {
                // Meta nodes are created for a segment before any node graph is requested for its
                // scenes below.
                if (_metaNodeGraph.GetSegment(segment.Value)==null) {
                    _metaNodeGraph.CreateMetaNodes(segment.Value);
                }

                foreach (GaldelioScene scene in segment.Value.GetAllScenes()) {
                    SceneData sceneData;
                    // Play-test mode reads scene data from the scene's script instance instead of
                    // the world data repository.
                    if (_gameState.PlayTestMode) {
                        sceneData = scene.ScriptInstance.ScenesData;
                    } else {
                        sceneData = _worldDataRepository.GetScene(scene);
                    }

                    // Scenes without data are skipped; landmarks are checked on every call, but
                    // each scene marker and its lines are made only once.
                    if (sceneData != null) {
                        LayoutLandMarks(scene, sceneData, chartRegionObject);
                        if (!_layedOutScenes.Contains(scene)) {
                            _layedOutScenes.Add(scene);
                            LayoutScene(scene, sceneData, chartRegionObject);
                            
                            NodeGraph nodeGraphForScene = _metaNodeGraph.GetNodeGraphForScene(scene);

                            if (nodeGraphForScene != null) {
                                foreach (var connectedNode in _metaNodeGraph.GetNodeGraphForScene(scene).connectedNodes) {
                                    // Worked example with the scene root at the origin: a scene at
                                    // (0,0) with radius 10 and a neighbour at (100,0) give points
                                    // (0,0) and (10,0); pointB moves to the midpoint (5,0) and
                                    // pointA to the circle's edge (1,0).
                                    Vector3 pointA = (Vector3)(scene.Position * _relativeUnit) + _chartWindow.GetSceneRoot().position;
                                    Vector3 pointB = connectedNode.transform.position * _relativeUnit + _chartWindow.GetSceneRoot().position;

                                    Vector3 dif = pointB - pointA;
                                    pointB = pointA + dif / 2;
                                    pointA = pointA + (dif.normalized * (scene.Radius*_relativeUnit));

                                    var line = _chartWindow.CreateLine(pointA, pointB);
                                    // Keeps world position, so the line stays where the
                                    // world-space points put it.
                                    line.SetParent(chartRegionObject.ChartView,true);
                                    Lines.Add(line);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Instantiates a scene marker named after its scene data and places it at the scene's
        /// scaled position inside the region's ChartView.
        /// </summary>
        private void LayoutScene(GaldelioScene scene, SceneData sceneData,  ChartRegionObject chartRegionObject) {
            GameObject sceneObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Chart/ChartSceneObject"));
            sceneObject.name = sceneData.name;
            ChartSceneObject chartSceneObject = sceneObject.GetComponent<ChartSceneObject>();
            chartSceneObject.Init(sceneData);
            sceneObject.transform.parent = chartRegionObject.ChartView;
            sceneObject.transform.localPosition = scene.Position * _relativeUnit;
        }

        /// <summary>
        /// A landmark gets a marker if it was scouted (present in LandmarksFound) or its scene
        /// instance is discovered. A scouted landmark with no instance in the scene first gets one
        /// added, so the marker has an instance to show.
        /// </summary>
        private void LayoutLandMarks(GaldelioScene scene, SceneData sceneData,  ChartRegionObject chartRegionObject) {
            foreach (var landmark in sceneData.LandmarkDatas) {
                LandmarkData lmData = LandmarksFound.FirstOrDefault(x => x.ID == landmark.ID);
                Landmark sceneLandmark = scene.Landmarks.FirstOrDefault(x => x.InstanceId == landmark.ID);

                if (lmData!=null  && sceneLandmark==null) {
                    AddLandmarkToPlayer(scene, lmData);
                    sceneLandmark = scene.Landmarks.FirstOrDefault(x => x.InstanceId == landmark.ID);
                }

                if (lmData != null || (sceneLandmark != null && sceneLandmark.IsDiscovered)) {
                    if (!_layedOutLandmarks.Contains(landmark)) {
                        _layedOutLandmarks.Add(landmark);
                        // Once discovered in the scene, the scouted entry is no longer needed, and
                        // every entry with that ID is removed.
                        if (sceneLandmark != null && sceneLandmark.IsDiscovered) {
                            LandmarksFound.RemoveAll(x => x.ID == landmark.ID);
                        }


                        GameObject landmarkObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Chart/ChartLandmarkObject"));

                        ChartLandmarkObject lmObject = landmarkObject.GetComponent<ChartLandmarkObject>();
                        // The last argument tells the marker whether the landmark came from
                        // scouting data.
                        lmObject.SetupSceneObject(sceneLandmark, landmark, _chartWindow.GetCamera(), this, lmData != null);

                        SceneObjects.Add(lmObject);
                        landmarkObject.transform.parent = chartRegionObject.ChartView;
                        // Offset from the scene position, e.g. scene (100, 200) and local offset
                        // (5, -5) give chart position (10.5, 19.5).
                        landmarkObject.transform.localPosition = (scene.Position + landmark.LocalPosition) * _relativeUnit;


                    }
                }
            }
        }

        /// <summary>
        /// Adds a landmark instance built from the scouted data to the scene's landmark list.
        /// </summary>
        private void AddLandmarkToPlayer(GaldelioScene scene, LandmarkData landmark) {
            scene.Landmarks.Add(new Landmark(landmark));

        }

        /// <summary>
        /// Ignored while the pause menu or debug screen is open; otherwise clears the footer's
        /// chart notification count and flips between open and closed.
        /// </summary>
        public void ToggleChart() {
            if (_gameState.InPauseMenu || _gameState.InDebugScreen) {
                return;
            } 
            if (_footerController!=null) {
                _footerController.ChartNotificationSet(0);
            }
            if (_gameState.InChart) {
                Close();
            } else {
                Display();
            }
        }

        /// <summary>
        /// Re-runs the layout so landmarks scouted or discovered since the last opening get
        /// markers, then refreshes every marker's discovery status before showing.
        /// </summary>
        private void Display() {
            foreach (Region generatedRegion in _characterService.CurrentCharacter.GeneratedWorld.Regions) {
                LayoutRegion(generatedRegion);
            }

            SceneObjects.ForEach(x=>x.UpdateDiscoveryStatus());

            _chartWindow.Show();
           
            // Centres the camera on the character marker's current position.
            SetCameraPosition(_chartWindow.Character.position);
            _gameState.InChart = true;
        }

        /// <summary>
        /// Does nothing until a player actor exists. Fog is cleared with the unscaled world
        /// position, while the marker gets the scaled position and the z rotation.
        /// </summary>
        private void UpdatePlayerPosition () {
            if (_locomotiveService.PlayerActor!=null) {
                foreach (var chartRegionObject in RegionObjects) {
                    chartRegionObject.Value.ClearFog(_locomotiveService.PlayerTransform.position);
                }
                _chartWindow.SetPlayerPosition(_locomotiveService.PlayerTransform.position * _relativeUnit, _locomotiveService.PlayerTransform.eulerAngles.z);
            }
        }

        private void Close() {
            _chartWindow.Hide();
            _gameState.InChart = false;
        }

        /// <summary>
        /// Moves the camera to the pressed marker and releases every other marker, so only one
        /// stays pressed.
        /// </summary>
        public void ObjectPressed(ChartLandmarkObject chartLandmarkObject) {
            _chartWindow.GetCamera().TweenTo(chartLandmarkObject.transform.position);

            foreach ( ChartLandmarkObject sceneObject in SceneObjects) {
                if (sceneObject!=chartLandmarkObject) {
                    sceneObject.Unpressed();
                }
            }
        }

        public void ZoomTo(Vector3 pos) {
            var cam = _chartWindow.GetCamera();
            // Sets the zoom just below ChartCamera.MaxZoom before the camera moves to the
            // position.
            cam.ZoomInput = ChartCamera.MaxZoom - 0.001f;
            cam.TweenTo(pos);
        }

        public void SetCameraPosition(Vector3 pos) {
            ChartCamera cam = _chartWindow.GetCamera();
            // Keeps the camera's current z so only its x and y change.
            cam.transform.position = new Vector3(pos.x, pos.y, cam.transform.position.z);
        }


        /// <summary>
        /// Switches every region object between region and detail views with a 0.5 change speed.
        /// </summary>
        public void ChartRegionSwitch(bool RegionView) {

            regionView = RegionView;
            float changeSpeed = 0.5f;

            foreach (KeyValuePair<Region, ChartRegionObject> chartRegionObject in RegionObjects) {
                chartRegionObject.Value.Switch(regionView, changeSpeed);
            }
        }

        /// <summary>
        /// Appends without checking for duplicates; the landmarks get markers on the next layout
        /// pass, such as the next Display.
        /// </summary>
        public void ScoutDiscover(List<LandmarkData> landmarks) {
            foreach (LandmarkData LM in landmarks) {
                LandmarksFound.Add(LM);
            }
        }
    }
}
