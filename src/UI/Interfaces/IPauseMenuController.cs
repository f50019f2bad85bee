/*
 * Sets up the pause menu screen, and handles a pause request.
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IPauseMenuController : IController
	{
		void PauseCalled ();

		void InitPauseMenuScreen();
	}
}
