/*
 * Slider with a label, a min-max range, a current value and a callback receiving floats.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine.Events;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Forms
{
	public interface ISliderFieldPresenter : IPresenter
	{
		void Init(string label, float min, float max, float current, UnityAction<float> sliderChange);
	}
}
