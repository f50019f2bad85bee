/*
 * Displays a port index from a port name, setting id and area ids, and disposes its presenter.
 */
using System.Collections.Generic;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IIndexController : IController
	{
		void DisplayIndex(string portName, int settingId, List<int> areaIds);

		void DisposePresenter();
	}
}
