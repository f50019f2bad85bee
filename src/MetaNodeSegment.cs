using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;
using static Galdelio.Assets.Code.Galdelio.AI.PathFindingNode;

/// <summary>
/// One node graph per scene of a segment. Until a scene registers its own graph, a stand-in graph
/// of pooled nodes (a centre and eight exits on the scene's edge) takes its place.
/// </summary>
public class MetaNodeSegment : MonoBehaviour
{
    private const int EXITS = 8;
    private const int NEIGHBOURS = 2;

    private PathFindNodePool _nodePool;
    private readonly Dictionary<GaldelioScene, NodeGraph> _standIns = new Dictionary<GaldelioScene, NodeGraph>();
    private readonly Dictionary<GaldelioScene, NodeGraph> _graphs = new Dictionary<GaldelioScene, NodeGraph>();

    public void Inject(IProcGenUtility procGenUtility, IWorldDataRepository worldDataRepository, PathFindNodePool nodePool)
    {
        _nodePool = nodePool;
    }

    public void Setup(List<SceneLoadingModel> sceneLoadingModels, Segment segment, bool spawn, RegionData regionDataOverride)
    {
        foreach (var model in sceneLoadingModels)
        {
            var go = new GameObject(model.GaldelioScene.Name);
            go.transform.SetParent(transform);
            go.transform.position = model.Position;
            var graph = go.AddComponent<NodeGraph>();
            graph.connectedNodes = new List<AStarNode>();
            graph.Radius = model.GaldelioScene.Radius;
            _standIns[model.GaldelioScene] = graph;
            _graphs[model.GaldelioScene] = graph;
        }

        // Each graph links both ways to its nearest graphs in the segment.
        foreach (var graph in _graphs.Values.ToList())
        {
            foreach (var near in _graphs.Values.Where(x => x != graph).OrderBy(x => Distance(graph, x)).Take(NEIGHBOURS))
            {
                Link(graph, near);
            }
        }

        if (spawn) Spawn();
    }

    /// <summary>
    /// Gives every stand-in graph without nodes its pooled nodes.
    /// </summary>
    public void Spawn()
    {
        foreach (var pair in _standIns)
        {
            var graph = pair.Value;
            if (_graphs[pair.Key] != graph || graph.Nodes.Length > 0) continue;

            var centre = SpawnNode(graph, Vector2.zero, false);
            var exits = new List<PathFindingNode>();
            for (int i = 0; i < EXITS; i++)
            {
                var angle = i * Mathf.PI * 2 / EXITS;
                exits.Add(SpawnNode(graph, new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * graph.Radius, true));
            }
            for (int i = 0; i < EXITS; i++)
            {
                Link(centre, exits[i]);
                Link(exits[i], exits[(i + 1) % EXITS]);
            }
            graph.RefreshNodes();
        }
    }

    /// <summary>
    /// Puts the stand-ins back in place of the scenes' own graphs and returns the pooled nodes of those no actor is still on.
    /// </summary>
    public void Despawn()
    {
        foreach (var pair in _standIns)
        {
            if (_graphs[pair.Key] != pair.Value)
                Replace(pair.Key, pair.Value);
            if (!pair.Value.Actors.Any(x => x != null))
                DespawnNodes(pair.Value);
        }
    }

    /// <summary>
    /// Links the closest pair of graphs of the two segments.
    /// </summary>
    public void Connect(MetaNodeSegment other)
    {
        var pair = _graphs.Values.SelectMany(x => other._graphs.Values, (a, b) => new { a, b })
            .OrderBy(x => Distance(x.a, x.b)).FirstOrDefault();
        if (pair != null) Link(pair.a, pair.b);
    }

    /// <summary>
    /// The graphs with nodes to path on: a loaded scene's own, or a spawned stand-in.
    /// </summary>
    public IEnumerable<NodeGraph> GetGraphs()
    {
        return _graphs.Values.Where(x => x != null && x.Nodes.Length > 0);
    }

    /// <summary>
    /// A loaded scene's own graph takes over its stand-in's links.
    /// </summary>
    public void RegisterSceneNodeGraph(SceneBehaviour scene)
    {
        var graph = scene.NodeGraph;
        if (!_graphs.ContainsKey(scene.GaldelioScene) || _graphs[scene.GaldelioScene] == graph) return;

        if (graph.Radius <= 0) graph.Radius = scene.ScenesData.Radius;
        graph.RefreshNodes();
        Replace(scene.GaldelioScene, graph);
        DespawnNodes(_standIns[scene.GaldelioScene]);
    }

    /// <summary>
    /// The closest graph whose radius holds the point, or null.
    /// </summary>
    public NodeGraph GetGraphForPoint(Vector2 pos)
    {
        return _graphs.Values.Where(x => x != null && x.Contains(pos))
            .OrderBy(x => Vector2.Distance(x.transform.position, pos)).FirstOrDefault();
    }

    public NodeGraph GetGraphForScene(GaldelioScene scene)
    {
        return _graphs.TryGetValue(scene, out var graph) ? graph : null;
    }

    private PathFindingNode SpawnNode(NodeGraph graph, Vector2 localPosition, bool exit)
    {
        var node = _nodePool.Spawn();
        node.transform.SetParent(graph.transform);
        node.transform.localPosition = localPosition;
        node.exitNode = exit;
        node.parent = graph;
        return node;
    }

    private void DespawnNodes(NodeGraph graph)
    {
        foreach (var node in graph.Nodes)
        {
            _nodePool.Despawn(node);
        }
        graph.RefreshNodes();
    }

    private void Replace(GaldelioScene scene, NodeGraph graph)
    {
        var old = _graphs[scene];
        graph.connectedNodes = new List<AStarNode>(old.connectedNodes);
        foreach (var neighbour in old.connectedNodes)
        {
            var index = neighbour.connectedNodes.IndexOf(old);
            if (index >= 0) neighbour.connectedNodes[index] = graph;
        }
        old.connectedNodes = new List<AStarNode>();
        // Actors on the old graph move to the one taking its place; a passion bound for its nodes picks again.
        foreach (var actor in old.Actors.ToList()) actor.NodeGraphRegister(graph);
        foreach (var agent in FindObjectsOfType<AgentController>().Where(x => x._passionLocus != null && x._passionLocus.parent == old)) agent._passionLocus = null;
        _graphs[scene] = graph;
    }

    private static void Link(AStarNode a, AStarNode b)
    {
        if (!a.connectedNodes.Contains(b)) a.connectedNodes.Add(b);
        if (!b.connectedNodes.Contains(a)) b.connectedNodes.Add(a);
    }

    private static float Distance(Component a, Component b)
    {
        return Vector2.Distance(a.transform.position, b.transform.position);
    }
}
