/*
 * Shows or hides the footer, and changes its chart notification number either by adding to it or
 * by setting it.
 */
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IFooterController : IController
	{
		void DisplayFooter();

		void ChartNotificationAdd(int number);

		void ChartNotificationSet(int number);

		void HideFooterObject();
	}
}
