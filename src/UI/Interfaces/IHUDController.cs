/*
 * Displays the HUD, and hides or shows its UI object.
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IHUDController : IController
	{
		void DisplayHUD();

		void HideHUDUiObject();

		void ShowHUDUiObject();
	}
}
