/*
 * Chart view: sets the player marker's position and angle, shows or hides, and creates Vectrosity
 * lines and circles. It also exposes the scene root, the character transform, a ChartCamera, and
 * zoom and close buttons.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Chart
{
	public interface IChartPresenter : IPresenter
	{
		void SetPlayerPosition(Vector2 pos, float angle);

		Transform GetSceneRoot();

		Transform Character { get; }

		void Show();

		void Hide();

		VectorLine CreateLine(Vector3 start, Vector3 end);

		VectorLine CreateCircle(bool isOuter);

		ChartCamera GetCamera();

		Button ZoomOutButton { get; }

		Button ZoomInButton { get; }

		Button CloseButton { get; }
	}
}
