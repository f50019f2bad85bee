/*
 * Bar set up with main, up and down colours, and driven by a fill amount.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IDynamicBarPresenter : IPresenter
	{
		void SetValue(float newFillAmount);

		void Initialise(Color main, Color up, Color down);
	}
}
