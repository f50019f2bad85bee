/*
 * Shop controller that initialises, displays a given Shop, and disposes its presenter.
 */
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
	public interface IShopController : IController
	{
		void InitController ();

		void DisplayShop (Shop shop);

		void DisposePresenter ();
	}
}
