using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Result;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using UnityEngine;
using ILogger = Galdelio.Assets.Code.Galdelio.Utilities.Logging.ILogger;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation
{
    public class WorldGenerator : IWorldGenerator
    {
        //***Dependencies***
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly ISceneLoader _sceneLoader;
        private readonly IProcGenUtility _procGenUtility;
        private readonly IRandomUtility _randomUtility;
        private readonly ILogger _logger;
        private bool _isLogging;
        private readonly MetaNodeGraph _metaNodeGraph;
        private readonly IConfiguration _configuration;
        //***

        private HashSet<SegmentPosition> _loadedSegments;
        /// <summary>
        /// This is replaced on each GenerateSegment call and destroyed at its end. It is only valid
        /// while a segment is being generated.
        /// </summary>
        private GameObject _procGenStash;

        //Tracks how many times we've tried to place a landmark, to avoid an infinite loop.
        private const int MAX_PLACEMENT_ATTEMPTS = 2000;

        public WorldGenerator(IWorldDataRepository worldDataRepository, ISceneLoader sceneLoader, IProcGenUtility procGenUtility, IRandomUtility randomUtility, ILogger logger, MetaNodeGraph metaNodeGraph, IConfiguration configuration)
        {
            _worldDataRepository = worldDataRepository;
            _sceneLoader = sceneLoader;
            _procGenUtility = procGenUtility;
            _randomUtility = randomUtility;
            _logger = logger;
            _metaNodeGraph = metaNodeGraph;
            _configuration = configuration;
            _loadedSegments = new HashSet<SegmentPosition>();
        }

        public void GenerateRegion(Region region)
        {
            // Discovered segments keep their existing contents. Every other segment is regenerated
            // from scratch.
            foreach (var segmentPair in region.Segments.Where(segmentPair => !segmentPair.Value.Discovered))
            {
                GenerateSegment(segmentPair.Value);
            }
        }

        /// <summary>
        /// Layout happens under a temporary stash, and colliders are used only to find free spots.
        /// The scenes themselves are loaded later, by LayoutSegment.
        /// </summary>
        public void GenerateSegment(Segment segment)
        {
            //Reset, if it's been set already.
            segment.Clear();

            // Ring data is fetched before the Discovered check, and Clear has already run, so even
            // a discovered segment is reset here.
            var ringData = _worldDataRepository.GetRing(segment);

            if (segment.Discovered)
                return;

            //Do all of the procgen in non-runtime mode, so we don't end up with all these segments loaded. Not only is unneccessary, but
            // breaks raycasting - which ruins the positioning algorithm.

            //Divert all layouting to STASH
            _procGenStash = new GameObject("Generation Bin");

            /*We want to handle statics FIRST. Otherwise, statics can be pushed out of position by other segments,
             when they would normally be able to fit in their valid positions without resistance.*/
            AddStaticEssentials(segment, ringData);
            // Statics get colliders in the stash before anything random is placed. Random
            // placements then avoid them instead of pushing them aside.
            LayoutStaticEssentials(segment);

            //Then we generate
            GenerateEssentials(segment, ringData);

            //Fill out with discoveries
            GenerateDiscoveries(segment, ringData);

            GenerateSpectacles(segment, ringData);

            GenerateDecorations(segment, ringData);

            //Destroy the stash, we don't need it anymore
            UnityEngine.Object.DestroyImmediate(_procGenStash);
        }

        public void LayoutSegment(Segment segment)
        {
            if (_isLogging)
            {
                _logger.Log("Laying out segment: " + segment.Position);
            }

            //Load scenes
            var loadingModels = new List<SceneLoadingModel>();

            foreach (var scene in segment.GetAllScenes())
            {
                // Scenes with no data in the repository are skipped and are neither loaded nor
                // handed to the node graph.
                var loadedScene = _worldDataRepository.GetScene(scene);

                if (loadedScene != null)
                    loadingModels.Add(new SceneLoadingModel(scene, loadedScene, scene.Position));
            }

            _sceneLoader.LoadSceneCollection(loadingModels);

            _metaNodeGraph.Setup(loadingModels, segment, true, null);

            // The segment is recorded only after loading and graph setup, so LoadedSegments lists
            // segments whose scenes were requested.
            _loadedSegments.Add(segment.Position);
        }

        public void UnloadSegment(Segment segment)
        {
            if (_isLogging)
            {
                _logger.Log("Unloading segment: " + segment.Position);
            }

            // Graph nodes are unspawned before the scenes they came from are unloaded.
            _metaNodeGraph.UnspawnSegment(segment);

            //Unload game objects
            foreach (var scene in segment.GetAllScenes())
            {
                // This uses Unity's null check, so an instance whose object was already destroyed
                // also counts as unloaded and is only warned about.
                if (!scene.ScriptInstance)
                {
                    _logger.LogWarning(scene.Name + " has already been unloaded");
                }
                else
                {
                    scene.ScriptInstance.UnloadScene();
                }
            }

            _loadedSegments.Remove(segment.Position);
        }

        public IEnumerable<SegmentPosition> LoadedSegments => _loadedSegments;


        public GeneratedWorld GenerateNewWorld()
        {
            var regionDatas = _worldDataRepository.GetAllRegions();

            var worldData = new GeneratedWorld();

            foreach (var regionData in regionDatas)
            {
                worldData.AddRegion(regionData, _configuration);
            }

            //Sets current center region
            worldData.CurrentRegionId = regionDatas.First().Id;
            worldData.CurrentSegmentPosition = SegmentPosition.Center;

            // Only the starting center segment is generated now. Generation runs before Discovered
            // is set, since GenerateSegment returns early for discovered segments.
            GenerateSegment(worldData.GetCurrentSegment());
            //And easy cast to discovered
            worldData.GetCurrentSegment().Discovered = true;

            return worldData;
        }

        public void ValidateWorldData(GeneratedWorld world)
        {
        }


        //***Loader Functions
        /// <summary>
        ///     Lays out static elements after they are added
        /// </summary>
        /// <param name="segment"></param>
        private void LayoutStaticEssentials(Segment segment)
        {
            // Only static essentials are laid out here. Their positions come from ring data, so no
            // overlap search is done.
            foreach (var scene in segment.Essentials.Where(x => x.IsStatic))
            {
                var sceneData = _worldDataRepository.GetScene(scene);
                if (sceneData != null)
                {
                    GameObject landmark = new GameObject(sceneData.SceneName);
                    Transform transform = landmark.GetComponent<Transform>();
                    transform.SetParent(_procGenStash.transform);
                    CircleCollider2D col = landmark.AddComponent<CircleCollider2D>();
                    col.radius = sceneData.Radius;

                    transform.localPosition = Vector3.zero;
                    transform.rotation = Quaternion.identity;
                    landmark.transform.position = scene.Position;
                }
                else
                {
                    // A static essential with no scene data stays in the segment but gets no
                    // collider, so later placements can overlap it.
                    Debug.Log("ERROR: Laying out essential scene " + scene.Name);
                }
            }
        }

        private void AddStaticEssentials(Segment segment, RingData ringData)
        {
            var essentials = ringData.EssentialLandmarks.Where(x => x.Segment == segment.Position && x.IsStatic);

            foreach (var essential in essentials)
            {
                segment.AddEssential(essential.Scene, essential.Position, true);
            }
        }

        private void GenerateEssentials(Segment segment, RingData ringData)
        {
            //Get the configured amount of essentials we have to load
            var essentialCount = _procGenUtility.RecommendedEssentialScenes(segment, ringData);
            var segmentDimens = _procGenUtility.GetSegmentDimensions(segment, _worldDataRepository.GetRegion(segment.ParentRegion));
            // Each essential gets an equal slice of the segment's range, filled in order. For
            // example, a start of 0, an end of 90 and 3 essentials give the slices 0–30, 30–60 and
            // 60–90. With a count of 0 the division yields infinity, but the loop never runs.
            var radiusRange = (float) (segmentDimens.RadiusEnd - segmentDimens.RadiusStart) / essentialCount;
            float currentRadiusStart = segmentDimens.RadiusStart;

            for (var i = 0; i < essentialCount; i++)
            {
                //Defines how far apart sectors stretch
                float sectorRadStart = currentRadiusStart;
                float sectorRadEnd = currentRadiusStart + radiusRange;
                
                //Get the valid scene
                var prefab = _procGenUtility.GetValidEssential(segment, ringData);

                // With no valid scene left to pick, nothing is placed.
                if (prefab == null)
                    continue;

                //Find the position in which to place it. We want it the radiusEnd to be 
                // padded in a little from segment end
                var pos = RecommendedPosition(prefab, segment, segmentDimens, sectorRadStart, sectorRadEnd,
                    !(segment.Position == SegmentPosition.Center));
                
                // The cursor moves on even when placement fails, so a failed scene leaves its
                // slice empty rather than passing it to the next scene.
                currentRadiusStart = sectorRadEnd;

                //If we're not already statiac, add it to the segment.
                if (pos.IsSuccess)
                {
                    segment.AddEssential(prefab, pos.Content, false);
                }
                else
                {
                    _logger.LogWarning("Could not place " + prefab.name + " due to lack of space!");
                }
            }
        }

        private void GenerateDiscoveries(Segment segment, RingData ringData)
        {
            // Scenes already used by essentials are passed along, so they can be considered when a
            // discovery is picked.
            var alreadyLoaded = segment.Essentials.Select(x => _worldDataRepository.GetScene(x)).ToList();

            var discoveries = _procGenUtility.RecommendedDiscoveries(segment, ringData);
            var segmentDimens = _procGenUtility.GetSegmentDimensions(segment, _worldDataRepository.GetRegion(segment.ParentRegion));
            // The slices work as they do for essentials: the range is split evenly by the
            // recommended count.
            var radiusRange = (float) (segmentDimens.RadiusEnd - segmentDimens.RadiusStart) / discoveries;
            float currentRadiusStart = segmentDimens.RadiusStart;

            //Clear temps
            if(ringData.TempDiscoveries.Count > 0)
                ringData.TempDiscoveries = new List<SceneData>();

            for (var i = 0; i < discoveries; i++)
            {
                //Defines how far apart sectors stretch
                float sectorRadStart = currentRadiusStart;
                float sectorRadEnd = currentRadiusStart + radiusRange;
                
                //Get the valid scene
                var prefab = _procGenUtility.GetValidDiscovery(segment, ringData, alreadyLoaded);

                // With no valid scene left to pick, nothing is placed.
                if (prefab == null)
                    continue;

                //Find the position in which to place it. We want it the radiusEnd to be 
                // padded in a little from segment end
                var pos = RecommendedPosition(prefab, segment, segmentDimens, sectorRadStart, sectorRadEnd,
                    !(segment.Position == SegmentPosition.Center));
                
                currentRadiusStart = sectorRadEnd;

                if (pos.IsSuccess)
                    segment.AddDiscovery(prefab, pos.Content);
                else
                    _logger.LogWarning("Could not place " + prefab.name + " due to lack of space!");
            }
        }

        private void GenerateSpectacles(Segment segment, RingData ringData)
        {
            // Only essentials are passed as already used here. Discoveries placed just before are
            // not included.
            var alreadyLoaded = segment.Essentials.Select(x => _worldDataRepository.GetScene(x)).ToList();

            var spectacles = _procGenUtility.RecommendedSpectacles(segment, ringData);
            var segmentDimens = _procGenUtility.GetSegmentDimensions(segment, _worldDataRepository.GetRegion(segment.ParentRegion));
            // The slices work as they do for essentials: the range is split evenly by the
            // recommended count.
            var radiusRange = (float) (segmentDimens.RadiusEnd - segmentDimens.RadiusStart) / spectacles;
            float currentRadiusStart = segmentDimens.RadiusStart;
            
            //Clear temps
            if(ringData.TempSpectacles.Count > 0)
                ringData.TempSpectacles = new List<SceneData>();
            
            for (var i = 0; i < spectacles; i++)
            {
                //Defines how far apart sectors stretch
                float sectorRadStart = currentRadiusStart;
                float sectorRadEnd = currentRadiusStart + radiusRange;
                
                //Get the valid scene
                var prefab = _procGenUtility.GetValidSpectacle(segment, ringData, alreadyLoaded);

                // With no valid scene left to pick, nothing is placed.
                if (prefab == null)
                    continue;

                //Find the position in which to place it. We want it the radiusEnd to be 
                // padded in a little from segment end
                var pos = RecommendedPosition(prefab, segment, segmentDimens, sectorRadStart, sectorRadEnd,
                    !(segment.Position == SegmentPosition.Center));
                
                currentRadiusStart = sectorRadEnd;

                if (pos.IsSuccess)
                    segment.AddSpectacle(prefab, pos.Content);
                else
                    _logger.LogWarning("Could not place " + prefab.name + " due to lack of space!");
            }
        }

private void GenerateDecorations(Segment segment, RingData ringData)
{
    // Only essentials are passed as already used, as for discoveries and spectacles.
    var alreadyLoaded = segment.Essentials.Select(x => _worldDataRepository.GetScene(x)).ToList();

    var decorations = _procGenUtility.RecommendedDecorations(segment, ringData);
    var segmentDimens = _procGenUtility.GetSegmentDimensions(segment, _worldDataRepository.GetRegion(segment.ParentRegion));
    // The slices work as they do for essentials: the range is split evenly by the recommended
    // count.
    var radiusRange = (float) (segmentDimens.RadiusEnd - segmentDimens.RadiusStart) / decorations;
    float currentRadiusStart = segmentDimens.RadiusStart;
            
    //Clear temps
    if(ringData.TempDecorations.Count > 0)
        ringData.TempDecorations = new List<SceneData>();
            
    for (var i = 0; i < decorations; i++)
    {
        //Defines how far apart sectors stretch
        float sectorRadStart = currentRadiusStart;
        float sectorRadEnd = currentRadiusStart + radiusRange;
                
        //Get the valid scene
        var prefab = _procGenUtility.GetValidDecoration(segment, ringData, alreadyLoaded);

        // With no valid scene left to pick, nothing is placed.
        if (prefab == null)
            continue;

        //Find the position in which to place it. We want it the radiusEnd to be 
        // padded in a little from segment end
        var pos = RecommendedPosition(prefab, segment, segmentDimens, sectorRadStart, sectorRadEnd,
            !(segment.Position == SegmentPosition.Center));
                
        currentRadiusStart = sectorRadEnd;

        if (pos.IsSuccess)
            segment.AddDecoration(prefab, pos.Content);
        else
            _logger.LogWarning("Could not place " + prefab.name + " due to lack of space!");
    }
}

        /// <summary>
        /// Generates best position to place an object based on its radius, and the segment it is being put in.
        /// </summary>
        /// <param name="sceneData">The object being placed</param>
        /// <param name="segment">The segment containing positional data</param>
        /// <param name="includePadding">Determines whether to add 'padding' to the resultant position or not.
        /// Padding is essentially pushing the prefab away from the center of the segment, to avoid
        /// being to close to other segments.</param>
        /// <param name="segmentDimensions">The dimensions of A SINGLE segment, NOTE THAT NOT THOSE OF THE PARENT REGION</param>
        /// <returns></returns>
        private Result<UnityEngine.Vector2> RecommendedPosition(SceneData sceneData, Segment segment, SegmentDimensions segmentDimensions, float radMin, float radMax, bool includePadding)
        {
            var regionPosition = (Vector3) _worldDataRepository.GetRegion(segment.ParentRegion).Position;
            
            // This probe object is left in the stash on success and on failure. Its collider is
            // what later placements in the same segment collide with, until the stash is
            // destroyed.
            GameObject landmark = new GameObject(sceneData.SceneName);
            Transform transform = landmark.GetComponent<Transform>();
            transform.SetParent(_procGenStash.transform);
            CircleCollider2D col = landmark.AddComponent<CircleCollider2D>();
            col.radius = sceneData.Radius;

            transform.localPosition = Vector3.zero;
            transform.rotation = Quaternion.identity;


            // Length is kept one radius inside each end of the segment, so the whole circle fits
            // radially.
            var length =
                _randomUtility
                    .WithinRange(
                        segmentDimensions.LengthStart + sceneData.Radius,
                        segmentDimensions.LengthEnd - sceneData.Radius);
            
            // Padding turns the scene's radius plus the configured padding into an angle at this
            // distance, so the scene sits clear of both sector edges. For example, a radius of 5,
            // a padding of 5 and a length of 100 give 10 / 100 = 0.1 rad, about 5.73, which is
            // added to radMin and taken off radMax. The center segment uses no padding.
            var radiusPad = includePadding ? (sceneData.Radius + _configuration.ProcGenPadding) / length * Mathf.Rad2Deg : 0;
            var radian = _randomUtility.WithinRange(radMin + radiusPad, radMax - radiusPad);

            landmark.transform.position = RegionLocationHelper.GetPositionInRegion(regionPosition, radian, length);


            //Now we check the proposed destination for any overlaps
            for (int i = 0; i < MAX_PLACEMENT_ATTEMPTS; i++)
            {
                // The search circle is the scene's radius plus the padding, so two placed scenes
                // always keep at least that padding between their colliders. Earlier placements
                // are still under the stash and take part in this check.
                var colliders = Physics2D.OverlapCircleAll(transform.position, sceneData.Radius + _configuration.ProcGenPadding);
                
                // The probe's own collider always overlaps itself, so it is excluded. Any other
                // collider counts as a clash.
                if (!colliders.Any(x => x != col))
                    return Result<Vector2>.Success(transform.position);
                
                // Retries draw a new length and angle, keeping the edge padding for that length as
                // the first try does.
                length = _randomUtility.WithinRange(segmentDimensions.LengthStart + sceneData.Radius, segmentDimensions.LengthEnd - sceneData.Radius);
                radiusPad = includePadding ? (sceneData.Radius + _configuration.ProcGenPadding) / length * Mathf.Rad2Deg : 0;
                radian = _randomUtility.WithinRange(radMin + radiusPad, radMax - radiusPad);

                landmark.transform.position = RegionLocationHelper.GetPositionInRegion(regionPosition, radian, length);
            }
            
            _logger.LogWarning("Attempted to place " + sceneData.name + 
                               " within " + segment.Position + ", but could not find a valid location!");

            return Result<Vector2>.Failure("Could not find a suitable position");
        }

        //***
    }
}
