using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class PassionService : IPassionService
    {
        private readonly IPassionLibrary _passionLibrary;
        private readonly IRandomUtility _randomUtility;

        public PassionService(IPassionLibrary passionLibrary, IRandomUtility randomUtility)
        {
            _passionLibrary = passionLibrary;
            _randomUtility = randomUtility;
        }

        /// <summary>
        /// Weighted pick among the passions sharing a tag with the agent; the wander passion when none does.
        /// </summary>
        public Passion GetForAgent(IAgentContext agentContext)
        {
            var passions = (_passionLibrary.GetPassions() ?? Enumerable.Empty<Passion>())
                .Where(x => x.Tags != null && agentContext.Tags != null && x.Tags.Intersect(agentContext.Tags).Any())
                .Select(x => new Weighted<Passion>(x.BaseWeight, x));

            return _randomUtility.GetByRandomWeighted(passions.Cast<IWeighted<Passion>>()) ?? _passionLibrary.GetWanderPassion();
        }

        /// <summary>
        /// A random node of the agent's graph (or of a neighbouring graph for LeaveGraph passions),
        /// other than the one the agent is nearest; null when there is none.
        /// </summary>
        public AStarNode GetTargetNode(Passion passion, IAgentContext agentContext)
        {
            var graph = agentContext.CurrentNodeGraph;
            if (graph == null) return null;

            IEnumerable<PathFindingNode> candidates = passion != null && passion.LeaveGraph
                ? graph.connectedNodes.OfType<NodeGraph>().SelectMany(x => x.Nodes)
                : graph.Nodes;
            var nearest = agentContext.Agent == null ? null : graph.GetClosestNode(agentContext.Agent.transform.position);
            var nodes = candidates.Where(x => x != nearest).ToList();
            if (nodes.Count == 0) return null;

            return nodes[_randomUtility.RandomInt(nodes.Count)];
        }
    }
}
