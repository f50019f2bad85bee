/*
 * Supplies the full collection of tactics as an enumerable.
 */
using System.Collections;
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.AI;

namespace Galdelio.Assets.Code.Galdelio.AI
{ 
    public interface ITacticLibrary
    {
        IEnumerable<Tactic> GetTactics();
    }
}
