/*
 * Binds a labelled Unity Slider whose label shows the current value as a percentage and updates
 * while the slider moves.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Candlelight.UI;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Forms
{
    public class SliderFieldPresenter : Presenter, ISliderFieldPresenter
    {
        public HyperText Label;
        public Slider Slider;
        private string _baseText;

        /// <summary>
        /// The range and value are set before either listener is added, so neither fires during
        /// setup. UpdateLabel is called by hand to produce the first text.
        /// </summary>
        public void Init(string label, float min, float max, float current, UnityAction<float> sliderChange)
        {
            _baseText = label;
            Slider.minValue = min;
            Slider.maxValue = max;
            Slider.value = current;
            UpdateLabel(current);

            Slider.onValueChanged.AddListener(UpdateLabel);
            Slider.onValueChanged.AddListener(sliderChange);
        }

        /// <summary>
        /// The value is read as a fraction of one; for example, 0.75 with label "Volume" shows
        /// "Volume (75%):".
        /// </summary>
        private void UpdateLabel(float val) 
        {
            Label.text = _baseText + " (" + Mathf.RoundToInt(val * 100) + "%):";
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/Forms/SliderField"; } }
    }
}
