/*
 * Controller whose only added member toggles the officers view.
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IOfficersController : IController
	{
		void Toggle();
	}
}
