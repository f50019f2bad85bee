/*
 * Death choice set up from a title, an availability flag and an image name, with a button
 * container.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Death
{
	public interface IDeathChoicePresenter : IPresenter
	{
		void Init(string title, bool available, string image);

		RectTransform ButtonContainer { get; }
	}
}
