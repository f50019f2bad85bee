/*
 * Supplies the collection of passions, plus a separate wander passion.
 */
using System.Collections.Generic;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public interface IPassionLibrary
    {
        IEnumerable<Passion> GetPassions();
        Passion GetWanderPassion();
    }
}
