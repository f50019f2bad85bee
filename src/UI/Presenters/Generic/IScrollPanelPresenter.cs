using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	/// <summary>
	/// Scrolling panel with a title, content and button containers, a secondary-panel flag, content
	/// clearing, alpha, a close-click stream and a switch to disable closing.
	/// </summary>
	public interface IScrollPanelPresenter : IPanelPresenter, IPresenter
	{
		string Title { get; set; }

		RectTransform GetContent();

		RectTransform GetButtonContainer();

		void SetHasSecondary(bool hasSecondary);

		void ClearContents();

		void SetAlpha(float a);

		UniRx.IObservable<UniRx.Unit> OnCloseClick { get; }

		void CloseDisabled(bool disabled);
	}
}
