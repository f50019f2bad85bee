/*
 * Vertical scroll view exposing its container and footer GameObjects.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IVerticalScrollViewPresenter : IPresenter
	{
		GameObject ContainerObject { get; }

		GameObject FooterObject { get; }
	}
}
