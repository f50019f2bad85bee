/*
 * An asset listing every provocation; WrathBehaviour asks it for the ones tied to one event.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using UnityEngine;

[CreateAssetMenu(fileName = "WrathLibrary", menuName = "Galdelio Objects/AI/Wrath/WrathLibrary", order = 6)]
public class WrathLibrary : ScriptableObject, IWrathLibrary
{
    public Provocation[] Provocations;
    
    public IEnumerable<Provocation> GetProvocitations(ProvocationEvent provocationEvent)
    {
        // A lazy filter, re-run each time the caller enumerates it.
        return Provocations.Where(x => x.ProvocationEvent == provocationEvent);
    }
}
