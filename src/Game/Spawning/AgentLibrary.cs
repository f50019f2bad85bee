/*
 * Holds a list of Agent assets together in a single ScriptableObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
  public class AgentLibrary : ScriptableObject
  {
    public List<Agent> Agents;
    public string Notes = "This library is not used by game logic, it's just a place to hold Agents";
  }
}
