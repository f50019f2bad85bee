/*
 * Drives one row of the debug stat editor: it shows a quality name, reads a typed level, and runs
 * caller-supplied actions when its Set or Max button is clicked. Assigning Set or Max replaces the
 * earlier click subscription rather than adding another.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using System;
using UnityEngine.UI;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug
{
    public class DebugStatAdjuster : Presenter, IDebugStatAdjuster
    {
        public Text QualityName;
        public InputField inputField;
        public Button SetButton;
        public Button MaxButton;
        private IDisposable _set;
        private IDisposable _max;

        public override string PrefabPath { get { return "Prefabs/UI/Views/Debug/StatAdjuster"; } }

        /// <summary>
        /// int.Parse throws on empty or non-numeric text, and the field is empty right after
        /// Initialize clears it.
        /// </summary>
        public int GetLevelWanted()
        {
            return int.Parse(inputField.text);
        }

        public void Initialize(string qualityName)
        {
            QualityName.text = qualityName;
            inputField.text = string.Empty;
        }

        /// <summary>
        /// The old subscription is disposed first, so a click runs only the most recently assigned
        /// action.
        /// </summary>
        public Action Set
        {
            set
            {
                if (_set != null)
                {
                    _set.Dispose();
                    _set = null;
                }

                _set = SetButton.OnClickAsObservable().Subscribe(x => value());
            }
        }

        public Action Max
        {
            set
            {
                if (_max != null)
                {
                    _max.Dispose();
                    _max = null;
                }

                _max = MaxButton.OnClickAsObservable().Subscribe(x => value());
            }
        }
    }
}
