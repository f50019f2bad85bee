/*
 * Chart controller: keeps the list of landmarks found, initialises and toggles the chart, adds
 * landmarks found by a scout, takes a footer controller and redraws all fog.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IChartController : IController
	{
		List<LandmarkData> LandmarksFound { get; set; }
		void Initialise();

		void ToggleChart();

		void ScoutDiscover(List<LandmarkData> landmarks);

		void SetFooter(IFooterController footerController);

		void RedrawAllFog();
	}
}
