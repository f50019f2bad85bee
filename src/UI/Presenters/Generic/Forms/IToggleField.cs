/*
 * Toggle with a label, an initial value and a callback receiving the new bool.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine.Events;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Forms
{
	public interface IToggleField: IPresenter
	{
		void Init(string label, bool initialValue, UnityAction<bool> changeCallback);
	}
}
