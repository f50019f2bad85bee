/*
 * Shows a docking button for a given dock GameObject, and removes it.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IDockingUIController : IController
	{
		void DisplayDockingButton(GameObject dock);

		void RemoveDockingButton();
	}
}
