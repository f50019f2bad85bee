/*
 * Weights every library tactic for an agent, and either returns them all or has the random utility
 * pick one by weight.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public class TacticService : ITacticService
    {
        private readonly ITacticLibrary _tacticLibrary;
        private readonly IRandomUtility _randomUtility;

        public TacticService(ITacticLibrary tacticLibrary, IRandomUtility randomUtility)
        {
            _tacticLibrary = tacticLibrary;
            _randomUtility = randomUtility;
        }

        /// <summary>
        /// Keeps zero-weight tactics, with one entry per library tactic in library order.
        /// </summary>
        public List<Weighted<Tactic>> GetAllForAgent(IAgentContext agentContext)
        {
            var tactics = _tacticLibrary
                .GetTactics()
                .Select(x => new Weighted<Tactic>(x.GetWeight(agentContext), x))
                .ToList();
            
            return tactics;
        }

        public Tactic GetForAgent(IAgentContext agentContext)
        {
            // The query is lazy, so GetWeight runs only as the random utility enumerates it.
            var tactics = _tacticLibrary
                .GetTactics()
                .Select(x => new Weighted<Tactic>(x.GetWeight(agentContext), x));
            
            // Cast is needed because the utility takes IWeighted<Tactic>.
            var tactic = _randomUtility.GetByRandomWeighted(tactics.Cast<IWeighted<Tactic>>());
            return tactic;
        }

    }
}
