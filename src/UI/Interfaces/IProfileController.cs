/*
 * Controller whose only added member toggles the profile view.
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IProfileController : IController
	{
		void Toggle();
	}
}
