/*
 * A debug control for changing the date. It shows a fixed "Date" label and a text field, and
 * exposes click streams for its set, plus and minus buttons. Callers read the entered number with
 * GetLevelWanted.
 */
using Candlelight.UI;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using System;
using UnityEngine.UI;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug
{
    public class DebugDateAdjuster : Presenter, IDebugDateAdjuster
    {
        public Text QualityName;
        public InputField inputField;
        public Button SetButton;
        public Button PlusButton;
        public Button MinusButton;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Debug/DateAdjuster"; }
        }

        /// <summary>
        /// int.Parse throws on empty or non-numeric text. Because Initialize clears the field, a
        /// number must be typed before this is called.
        /// </summary>
        public int GetLevelWanted()
        {
            return int.Parse(inputField.text);
        }

        public void Initialize()
        {
            QualityName.text = "Date";
            inputField.text = string.Empty;
        }

        /// <summary>
        /// Each button click becomes a separate stream, and subscribers decide what set, plus and
        /// minus do to the date.
        /// </summary>
        public UniRx.IObservable<Unit> Set { get { return SetButton.OnClickAsObservable(); } }
        public UniRx.IObservable<Unit> Plus { get { return PlusButton.OnClickAsObservable(); } }
        public UniRx.IObservable<Unit> Minus { get { return MinusButton.OnClickAsObservable(); } }
    }
}
