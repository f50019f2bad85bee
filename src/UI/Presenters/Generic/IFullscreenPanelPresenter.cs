/*
 * Fullscreen panel with a content container and a fade-out that takes a callback.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IFullscreenPanelPresenter : IPresenter
	{
		RectTransform Container { get; }

		void FadeAndDestroy(Action callback);
	}
}
