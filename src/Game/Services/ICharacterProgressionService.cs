/*
 * Awards experience, flagged as exploration or not. It reports current experience, progress
 * through the level, experience needed for the next level and experience for the region.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public interface ICharacterProgressionService
    {
        void InitCharacterProgressionService();
        void AwardPlayerExp(int experience, bool isExplorationExperience);
        int CurrentExperience();
        int ProgressThroughCurrLevel();
        int ExpRequiredForNextLevel();
        int ReturnExpForRegion();
    }
}
