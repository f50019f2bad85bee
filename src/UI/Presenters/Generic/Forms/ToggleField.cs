/*
 * Binds a labelled Unity Toggle. Init sets the text and the starting state, then registers the
 * caller's callback. Because isOn is set before the listener is added, the callback does not run
 * for the initial value.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Candlelight.UI;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Forms
{
    public class ToggleField : Presenter, IToggleField
    {
        public HyperText Label;
        public Toggle Toggle;

        public void Init(string label, bool initialValue, UnityAction<bool> changeCallback)
        {
            Label.text = label;
            Toggle.isOn = initialValue;
            Toggle.onValueChanged.AddListener(changeCallback);
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/Forms/ToggleField"; } }
    }
}
