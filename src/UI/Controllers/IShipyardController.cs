/*
 * Shipyard controller: initialise it, display a shipyard for a given Shop, and dispose its
 * presenter.
 */
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
	public interface IShipyardController : IController
	{
		void DisplayShipyard(Shop shop);

		void InitController();

		void DisposePresenter();
	}
}
