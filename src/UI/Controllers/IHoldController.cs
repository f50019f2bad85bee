/*
 * An IController whose only added member is Toggle, for the hold.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
	public interface IHoldController : IController
	{
		void Toggle();
	}
}
