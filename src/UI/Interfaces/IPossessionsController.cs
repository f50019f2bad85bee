/*
 * Controller whose only added member toggles the possessions view.
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IPossessionsController : IController
	{
		void Toggle();
	}
}
