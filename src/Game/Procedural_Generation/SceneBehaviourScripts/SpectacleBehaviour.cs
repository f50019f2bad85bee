using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts
{
  public class SpectacleBehaviour : LandmarkBehaviour
  {
    public int TerrorChange;
    public int ExperienceGained;
    public string Description;

    public void Discovered()
    {
      if (!IsDiscovered.Value)
      {
        // Notification comes before NotifyAndAward, so discovery is saved even if the award fails.
        IsDiscovered.SetValueAndForceNotify(true);
        NotifyAndAward();
      }
    }

    private void NotifyAndAward()
    {
    }
  }
}
