/*
 * Defines an editor-creatable asset describing one spawnable agent type: its name, population cap
 * and prefab.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
  [CreateAssetMenu(fileName = "Agent", menuName = "Galdelio Objects/Spawning/Agent", order = 3)]
  public class Agent : ScriptableObject
  {
    public string Name;
    public int MaximumPopulation;
    public GameObject Prefab;
  }
}
