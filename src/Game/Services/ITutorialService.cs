/*
 * Tracks tutorials by id: whether one should display, and marking one as read.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface ITutorialService
	{
		bool ShouldDisplayTutorial(int tutorialId);

		void MarkTutorialAsRead(int tutorialId);
	}
}
