/*
 * Decides whether a tutorial should show from the current character's tutorial state and records
 * tutorials as viewed.
 */
using Galdelio.Game.Data;
using Galdelio.Interfaces.Services;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
  public class TutorialService : ITutorialService
  {
    private readonly ICharacterService _characterService;

    public TutorialService(ICharacterService characterService)
    {
      _characterService = characterService;
    }

    public bool ShouldDisplayTutorial(int tutorialId)
    {
      // Disabling tutorials overrides the viewed list: nothing shows even for ids never marked
      // read.
      if (_characterService.CurrentCharacter.TutorialState.TutorialsDisabled)
      {
        return false;
      }
      else
      {
        return !_characterService.CurrentCharacter.TutorialState.TutorialsViewed.Contains(tutorialId);
      }

    }
    
    public void MarkTutorialAsRead(int tutorialId)
    {
      // Adds the id to the character's viewed set, so ShouldDisplayTutorial returns false for it
      // afterwards.
      _characterService.CurrentCharacter.TutorialState.TutorialsViewed.Add(tutorialId);
    }
  }
}
