/*
 * An editor test harness for MetaNodeGraph.LongDistancePathFind. On its first frame with Random
 * set, it picks start and end nodes from randomly chosen graphs, and its gizmo pass draws the
 * route between them.
 */
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using Zenject;
using UnityEngine;

public class LongDistancePathTester : MonoBehaviour
{
    [Inject] private MetaNodeGraph _metaNodeGraph;
    [Inject] private ILocomotiveService _playerController;
    [Inject] private IRandomUtility _randomUtility;

    public PathFindingNode StartNode;
    public PathFindingNode EndNode;

    public bool Random = true;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
        if (Random)
        {
            // Each pick first chooses a graph, then a node inside it, so start and end can land in
            // different graphs.
            var graph = (NodeGraph) _metaNodeGraph.GetNodes()[_randomUtility.RandomInt(_metaNodeGraph.GetNodes().Count)];
            StartNode = graph.Nodes[_randomUtility.RandomInt(graph.Nodes.Length)];

            graph = (NodeGraph) _metaNodeGraph.GetNodes()[_randomUtility.RandomInt(_metaNodeGraph.GetNodes().Count)];
            EndNode = graph.Nodes[_randomUtility.RandomInt(graph.Nodes.Length)];
            // Clearing the flag keeps the pair fixed after one pick, and turning Random off in the
            // inspector keeps hand-set StartNode and EndNode.
            Random = false;
        }


    }

    /// <summary>
    /// Computes the route again on every gizmo draw, once injection has run.
    /// </summary>
    void OnDrawGizmos()
    {
        if (_metaNodeGraph != null && StartNode != null && EndNode != null)
        {
            var path = _metaNodeGraph.LongDistancePathFind(StartNode, EndNode);
            
            Gizmos.color = Color.red;
            foreach (var p in path)
            {
                Gizmos.DrawCube(p.transform.position, Vector3.one * 1000);
            }

            Gizmos.DrawSphere(EndNode.transform.position, 1000);
        }
    }
}
