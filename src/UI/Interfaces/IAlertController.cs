/*
 * Shows alerts: a plain title and message, or one with an action button and a named close button.
 */
using System;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IAlertController : IController
	{
		void Basic(string title, string message);

		void WithTwoButtons(string title, string message, string buttonMessage, Action buttonAction, string closeButton);
	}
}
