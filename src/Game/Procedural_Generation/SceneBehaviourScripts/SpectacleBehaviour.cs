/*
 * Triggers a one-off spectacle the first time the player enters its trigger. It shows the
 * description on screen, awards experience and changes the character's terror quality by
 * TerrorChange.
 */
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using Priderel.Core.Provider;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts
{
  public class SpectacleBehaviour : LandmarkBehaviour
  {
    [Inject] private IOnScreenMessageService _onScreenMessageService = null;
    [Inject] private ICharacterProgressionService _characterProgressionService = null;
    [Inject] private ICharacterService _characterService = null;
    [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider = null;

    public int TerrorChange;
    public int ExperienceGained;
    public string Description;

    public void OnTriggerEnter2D(Collider2D other)
    {
      if (other.HasTag(TagName.Player))
      {
        Discovered();
      }
    }

    public void Discovered()
    {
      if (!IsDiscovered.Value)
      {
        // The flag is set before the awards, so a second trigger entry or a second call finds it
        // true and grants nothing more.
        IsDiscovered.SetValueAndForceNotify(true);
        NotifyAndAward();
      }
    }

    private void NotifyAndAward()
    {
      _onScreenMessageService.Display(Description);
      _characterProgressionService.AwardPlayerExp(ExperienceGained, true);
      // ExperienceGained and TerrorChange come from this component's serialized fields, so each
      // spectacle sets its own amounts.
      _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Terror(), TerrorChange);
    }
  }
}
