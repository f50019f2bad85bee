/*
 * Menu with a title, optional background blocking, and content and button containers.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IGenericMenu : IPresenter
	{
		void Init(string title, bool blockBackground);

		RectTransform Container { get; }

		RectTransform ButtonContainer { get; }
	}
}
