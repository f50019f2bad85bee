/*
 * Shows a tooltip with image, title and body, with title and body, or with a title and content
 * from a Func<string>, and hides it or its UI object.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface ITooltipPresenter
	{
		void Show(Sprite image, string title, string body);

		void Show(string title, string body);

		void Show(string title, Func<string> content);

		void Hide();

		void HideTooltipUIObject();

		void ShowTooltipUIObject();
	}
}
