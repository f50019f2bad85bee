/*
 * Shows the options menu with an exit callback, and hides it.
 */
using System;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IOptionsMenuController : IController
	{
		void Show(Action exitCallback);

		void Hide();
	}
}
