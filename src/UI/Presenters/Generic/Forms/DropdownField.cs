/*
 * Binds a labelled Unity Dropdown. Init builds its options from strings, selects an index, copies
 * the chosen option's text into a separate HyperText label and registers the caller's change
 * callback.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Candlelight.UI;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Forms
{
    public class DropdownField : Presenter, IDropdownField
    {
        public HyperText Label;
        public HyperText DropdownLabel;
        public Dropdown Dropdown;

        /// <summary>
        /// currentIndex must lie within values, because the label lookup indexes the options
        /// directly. The value is set before the listener is added, so the callback does not run
        /// for the initial selection. Each Init call adds one more listener.
        /// </summary>
        public void Init(string label, string[] values, int currentIndex, UnityAction<int> changeCallback)
        {
            Label.text = label;

            Dropdown.options = values.Select(x => new Dropdown.OptionData(){ text = x}).ToList();
            Dropdown.value = currentIndex;
            DropdownLabel.text = Dropdown.options[currentIndex].text;
            Dropdown.onValueChanged.AddListener(changeCallback);
        }

        /// <summary>
        /// Selects the index and shows its label.
        /// </summary>
        public void UpdateValueIndex(int newIndex)
        {
            // Setting value raises onValueChanged when the index actually changes, so the callback
            // registered in Init runs from here as well.
            Dropdown.value = newIndex;
            DropdownLabel.text = Dropdown.options[newIndex].text;
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/Forms/DropdownField"; } }
    }
}
