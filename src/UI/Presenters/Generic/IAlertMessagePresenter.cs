/*
 * Alert box with a title and content, a button container getter, and Close.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IAlertMessagePresenter : IPresenter
	{
		RectTransform ButtonContainer ();

		void Init(string title, string content);

		void Close();

	}
}
