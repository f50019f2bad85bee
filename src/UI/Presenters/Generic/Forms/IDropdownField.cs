/*
 * Dropdown with a label, option strings, a starting index and a change callback; UpdateValueIndex
 * changes the selection later.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine.Events;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Forms
{
	public interface IDropdownField: IPresenter
	{
		void Init(string label, string[] values, int currentIndex, UnityAction<int> changeCallback);

		void UpdateValueIndex(int newIndex);
	}

}
