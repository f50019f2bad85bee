/*
 * Death screen with a title, left and right containers and a footer button.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Death
{
	public interface IDeathInterstitialPresenter : IPresenter
	{
		RectTransform FooterButton { get; }

		RectTransform LeftContainer { get; }

		RectTransform RightContainer { get; }

		void Init(string title);
	}
}
