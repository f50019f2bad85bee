/*
 * Picks a passion for an agent from its context and turns a passion into a target A* node.
 */
namespace Galdelio.Assets.Code.Galdelio.AI
{
    public interface IPassionService
    {
        AStarNode GetTargetNode(Passion passion, IAgentContext agentContext);
        Passion GetForAgent(IAgentContext agentContext);
    }
}
