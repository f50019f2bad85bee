/*
 * Keeps one MetaNodeSegment child object per Segment and answers pathfinding queries over the
 * graphs those segments hold. Setup, or CreateMetaNodes, which builds loading models from a
 * segment's scenes, creates a segment once and links it to neighbouring segments that are already
 * built. Later Setup calls for the same segment only respawn it. Long paths run a coarse A* over
 * whole NodeGraphs, pick an exit toward the next graph with GetExitNode, and then run a fine A*
 * inside the start graph. The segment dictionary is null until the first Setup, and it is emptied
 * when the game returns to the title screen.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using static Galdelio.Assets.Code.Galdelio.AI.PathFindingNode;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UnityEngine;
using Zenject;
using ReactiveExtensions = Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods.ReactiveExtensions;

public class MetaNodeGraph : MonoBehaviour
{
    [Inject] IProcGenUtility _procGenUtility;
    [Inject] IWorldDataRepository _worldDataRepository;
    /// <summary>
    /// Null until the first Setup, and several readers return null early in that case. Keyed by
    /// Segment, so each segment has at most one MetaNodeSegment.
    /// </summary>
    Dictionary<Segment, MetaNodeSegment> _segments;
    [Inject] private PathFindNodePool _nodePool;
    [Inject] IGameState _gameState;

    public void Setup(List<SceneLoadingModel> sceneLoadingModels, Segment segment, bool spawn, RegionData regionDataOverride = null)
    {
        if (_segments == null)
            _segments = new Dictionary<Segment, MetaNodeSegment>();

        // A known segment is only spawned again: the scene models, spawn flag and override passed
        // in this call are not used.
        if (_segments.ContainsKey(segment))
        {
            _segments[segment].Spawn();
            return;
        }

        // The object is named after the segment position and parented here, so ClearMetaNodeGraph
        // finds it among this object's children. Inject runs before Setup so the segment has its
        // services when it builds.
        GameObject go = new GameObject(segment.Position.ToString());
        go.transform.SetParent(transform);
        MetaNodeSegment metaNodeSegment = go.AddComponent<MetaNodeSegment>();
        metaNodeSegment.Inject(_procGenUtility, _worldDataRepository, _nodePool);
        metaNodeSegment.Setup(sceneLoadingModels, segment, spawn, regionDataOverride);
        _segments.Add(segment, metaNodeSegment);

        //Setup neighbour connections
        if (regionDataOverride == null)
        {
            // Neighbour links are made only without a region override, and only to neighbours
            // already in the dictionary. A segment built earlier is therefore linked through the
            // Connect call of a neighbour that arrives later.
            var neighbourHoods = RegionLocationHelper.GetNeighbours(segment, _worldDataRepository.GetRegion(segment.ParentRegion), _procGenUtility);
            foreach (var pos in neighbourHoods)
            {
                // The region don't have the neighbour specified we don't care
                if (!segment.ParentRegion.Segments.ContainsKey(pos))
                    continue;

                var neighbourSegment = segment.ParentRegion.Segments[pos];
                if (_segments.ContainsKey(neighbourSegment))
                {
                    metaNodeSegment.Connect(_segments[neighbourSegment]);
                }
            }
        }

        // Runs for each newly created segment, not for respawned ones.
        _gameState.ReturningToTitleScreen.BindSingleTrigger(ClearMetaNodeGraph);
    }

    private void ClearMetaNodeGraph()
    {
        _nodePool.DespawnAll();
        // Replaced with an empty dictionary rather than null, so a later Setup builds into a fresh
        // map. The node pool is despawned first.
        _segments = new Dictionary<Segment, MetaNodeSegment>();
        List<GameObject> destroyThis = new List<GameObject>();
        // Children are gathered into a list first, so destruction happens after the loop over the
        // transform ends.
        foreach (Transform child in transform)
        {
            destroyThis.Add(child.gameObject);
        }
            
        destroyThis.ForEach(child => Destroy(child));
    }

    public void CreateMetaNodes(Segment segment)
    {
        var sceneLoadingModels = new List<SceneLoadingModel>();
        foreach (GaldelioScene scene in segment.GetAllScenes())
        {
            sceneLoadingModels.Add(new SceneLoadingModel(scene, null, scene.Position));
        }
        // Passing false builds the segment's node graphs without spawning.
        Setup(sceneLoadingModels, segment, false);
    }

    public void UnspawnSegment(Segment segment)
    {
        _segments[segment].Despawn();
    }

    public List<AStarNode> GetNodes()
    {
        // Flattens every segment's graphs into one list, which serves as the node set for the
        // coarse graph-level A*.
        return _segments.Select(x => x.Value).SelectMany(x => x.GetGraphs()).Cast<AStarNode>().ToList();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        if (_segments == null) return;

        foreach (var segment in _segments)
        {
            foreach (var graph in segment.Value.GetGraphs())
            {
                foreach (var neighbour in graph.connectedNodes)
                {
                }
            }
        }
    }

 

    public PathFindingNode GetExitNode(Vector3 pos, NodeGraph start, NodeGraph destination)
    {
        // Points from the start graph's centre to the destination's, with z dropped.
        var direction = (Vector2)(destination.transform.position - start.transform.position);
        List<PathFindingNode> exitNode = new List<PathFindingNode>();
        foreach (var node in start.ExitNodes)
        {
            // Keeps exits whose local offset lies within about 37° of the direction, where the
            // cosine is 0.8. For example, with direction (1,0), an exit at local (5,1) normalises
            // to (0.98,0.196), gives a dot of 0.98 and passes. Coincident graphs give a zero
            // direction, and then every exit qualifies.
            if (Vector2.Dot(node.transform.localPosition.normalized, direction.normalized) > 0.8f ||
                direction == Vector2.zero)
            {
                exitNode.Add(node);
            }
        }

        List<PathFindingNode> destNode = new List<PathFindingNode>();
        foreach (var node in destination.ExitNodes)
        {
            // Destination exits must face back toward the start, so their dot product is below
            // -0.8.
            if (Vector2.Dot(node.transform.localPosition.normalized, direction.normalized) < -0.8f ||
                direction == Vector2.zero)
            {
                destNode.Add(node);
            }
        }


        PathFindingNode pairedExit = null;
        float bestMatchingDistance = float.MaxValue;
        float bestDist = float.MaxValue;
        // First pass: find the closest exit and destination pair, and note that exit's distance to
        // pos.
        foreach (var exit in exitNode)
        {
            foreach (var dest in destNode)
            {
                float dist = Vector2.Distance(exit.transform.position, dest.transform.position);
                if (dist < bestMatchingDistance)
                {
                    float distToStart = Vector2.Distance(exit.transform.position, pos);
                    bestDist = distToStart;
                    pairedExit = exit;
                    bestMatchingDistance = dist;
                }
            }
        }
        
         
            
        float toleranceDist = 0.2f;
        
        foreach (var exit in exitNode)
        {
            foreach (var dest in destNode)
            {
                float dist = Vector2.Distance(exit.transform.position, dest.transform.position);
                
                // Second pass: a pair whose gap is within 20% of the best gap may win if its exit
                // is nearer pos. A best gap of 10 accepts 8 to 12. The best gap is updated on each
                // win, so the window moves during the loop.
                if (dist > bestMatchingDistance * (1 - toleranceDist) && dist < bestMatchingDistance * (1 + toleranceDist))
                {
                    float distToStart = Vector2.Distance(exit.transform.position, pos);
                    if (bestDist > distToStart)
                    {
                        bestDist = distToStart;
                        pairedExit = exit;
                        bestMatchingDistance = dist;
                    }
                }
            }
        }

        // pairedExit stays null when either filtered list is empty.
        if (pairedExit != null)
        {
            Debug.DrawLine(pos, pairedExit.transform.position, Color.red);
        }

        return pairedExit;
    }

    public List<AStarNode> LongDistancePathFind(PathFindingNode start, PathFindingNode end)
    {
        // Across graphs, a coarse A* over whole graphs picks the next graph, nodes[1], and the
        // path then ends at the exit leading into it rather than at end. With no route between
        // the graphs, or no exit facing the next one, there is no path.
        if (start.parent != end.parent)
        {
            var nodes = AStarPathfinding.AStar(GetNodes(), start.parent, end.parent, null, null);
            if (nodes == null || nodes.Count < 2) return new List<AStarNode>();
            end = GetExitNode(start.transform.position, start.parent, (NodeGraph)nodes[1]);
            if (end == null) return new List<AStarNode>();
        }
        // The fine search covers only the start graph's nodes. Across graphs, end has been
        // replaced by the exit.
        return AStarPathfinding.AStar(start.parent.Nodes.Cast<AStarNode>().ToList(), start, end, null, null);
    }


    public void RegisterSceneNodeGraph(SceneBehaviour scene)
    {
        if (_segments == null) return;
        // The scene's parent segment must already be set up, because the dictionary indexer throws
        // on a missing key.
        _segments[scene.GaldelioScene.ParentSegment].RegisterSceneNodeGraph(scene);
    }

    public NodeGraph GetGraphForPoint(Vector2 pos)
    {
        if (_segments == null) return null;

        foreach (var segment in _segments)
        {
            // The first segment that returns a graph wins, in dictionary enumeration order.
            var attempt = segment.Value.GetGraphForPoint(pos);
            if (attempt != null) return attempt;
        }
        
        return null;
    }

    public NodeGraph GetNodeGraphForScene(GaldelioScene scene)
    {
        if (_segments == null) return null;
        if (_segments.ContainsKey(scene.ParentSegment) == false) return null;
        
        return _segments[scene.ParentSegment].GetGraphForScene(scene);
    }

    public MetaNodeSegment GetSegment(Segment segment)
    {
      
        if (_segments.ContainsKey(segment) == false) return null;
        return _segments[segment];
    }
}
