/*
 * Chooses one tactic for an agent from its context. It can also return every candidate tactic,
 * each paired with a weight through the Weighted wrapper.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public interface ITacticService
    {
        Tactic GetForAgent(IAgentContext agentContext);

        List<Weighted<Tactic>> GetAllForAgent(IAgentContext agentContext);
    }
}
