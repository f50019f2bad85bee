/*
 * Returns the provocations tied to one provocation event.
 */
using System.Collections.Generic;

namespace Galdelio.Assets.Code.Galdelio.AI
{
    public interface IWrathLibrary
    { 
        IEnumerable<Provocation> GetProvocitations(ProvocationEvent provocationEvent);
    }
}
