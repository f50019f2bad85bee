/*
 * Base for scene landmarks. It holds a name, an instance id used to match saved entries, and a
 * reactive discovered flag that subclasses set and scene code observes.
 */
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts
{
  public class LandmarkBehaviour : MonoBehaviour
  {
    public string LandmarkName;
    
    [HideInInspector] public string InstanceId;

    private ReactiveProperty<bool> _isDiscovered = new BoolReactiveProperty(false);
    private ReactiveProperty<bool> _isScouted = new BoolReactiveProperty(false);

    public ReactiveProperty<bool> IsDiscovered
    {
      get { return _isDiscovered; }
      set { _isDiscovered = value; }
    }

    public void SetDiscoveryOnSceneLoad(bool persistedValue)
    {
      _isDiscovered.Value = persistedValue;
    }
  }
}
