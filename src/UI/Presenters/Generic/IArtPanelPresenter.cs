/*
 * Panel showing art: a background alone, or background and foreground sprites.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IArtPanelPresenter : IPanelPresenter, IPresenter
	{
		void SetBackground(Sprite background);

		void SetImages(Sprite background, Sprite foreground);
	}
}
