// Stand-in for Unity's UnityEngine.UI Slider: a clamped value firing onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private float _value;
        [NonSerialized] private SliderEvent _onValueChanged;

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged ?? (_onValueChanged = new SliderEvent()); }
            set { _onValueChanged = value; }
        }

        public float minValue
        {
            get { return _minValue; }
            set { _minValue = value; Set(_value); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Set(_value); }
        }

        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            // This stub has no whole-number rounding and no visual update, while Unity's Slider
            // can round the value and moves its fill and handle.
            var newValue = Mathf.Clamp(input, _minValue, _maxValue);
            if (_value == newValue)
            {
                return;
            }
            _value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
