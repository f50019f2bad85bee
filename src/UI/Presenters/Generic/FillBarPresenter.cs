/*
 * Draws a stepped bar whose width is Level steps out of range, with text that reads the label
 * followed by "level/range". SetupIncrement must run first, because it reads the full width and
 * height from the background image and fixes the width of one step, which the Level setter relies
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class FillBarPresenter : Presenter, IFillBarPresenter
    {
        public Image BackgroundImage;
        public Text BarText;
        private int _currentOccupiedAmount;
        private float _maxWidth;
        private float _incrementUnit;
        private float _barWidth;
        private float _barHeight;
        private string _label;
        private int _level;
        private int _range;
		
        public void UpdateHoldText()
        {
            BarText.text = _label + _level + "/" + _range;
        }

        /// <summary>
        /// _incrementUnit is the width of one step. For example, a 300-wide image with range 10
        /// gives 30 per level, so level 4 draws 120.
        /// </summary>
        public void SetupIncrement(int range, int level, string label)
        {
            _maxWidth = BackgroundImage.rectTransform.sizeDelta.x;
            _barHeight = BackgroundImage.rectTransform.sizeDelta.y;
            _label = label;
            _range = range;
            _incrementUnit = _maxWidth / range;
            _currentOccupiedAmount = 0;
            Level = level;
            UpdateHoldText();
        }

        /// <summary>
        /// Only the width is clamped; the text shows the raw value, so level 12 with range 10 draws
        /// a full bar labelled "12/10".
        /// </summary>
        public int Level
        {
            set
            {
                _level = value;

                _barWidth = _incrementUnit * value;
                // These two checks keep the width between 0 and the maximum.
                if(_barWidth > _maxWidth)
                {
                    _barWidth = _maxWidth;
                }
                if(_barWidth < 0.0f)
                {
                    _barWidth = 0.0f;
                }

                BackgroundImage.rectTransform.sizeDelta = new Vector2(_barWidth, _barHeight);

                _currentOccupiedAmount = value;

                UpdateHoldText();
            }    
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/FillBar"; } }
    }
}
