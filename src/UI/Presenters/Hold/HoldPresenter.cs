/*
 * Drives the hold panel: the ship's name and model, three enhanced stats, containers for the
 * diagram, prospects and hold items, and a fill bar with an occupied/max label. Setting either
 * NumberOfHoldItems or CurrentMaxHold redraws the bar. SetOccupiedHold sets the max before the
 * count, so the last redraw sees both new values. Each stat is shown as a base number with an
 * optional coloured, signed modifier.
 */
using System.Collections.Generic;
using Candlelight;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using HyperText = Candlelight.UI.HyperText;
using Image = UnityEngine.UI.Image;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
    public class HoldPresenter : PanelPresenter, IHoldPresenter
    {
        private int _numberOfHoldItems;
        private int _currentMaxHold;

        public Button CloseButton;
        public HyperText Name;
        public HyperText ModelName;
        public HyperText Agility;
        public HyperText Hold;
        public HyperText Quarters;
        public HyperText Hull;
        public RectTransform DiagramContainer;
        public RectTransform ProspectsGrid;
        public RectTransform HoldGrid;
        public Slider HoldBar;
        public HyperText HoldBarText;
        public Button JettisonButton;

        Button IHoldPresenter.JettisonButton { get { return JettisonButton; } }

        Button IHoldPresenter.CloseButton { get { return CloseButton; } }

        public int NumberOfHoldItems
        {
            get { return _numberOfHoldItems; }
            set
            {
                // Each setter redraws at once, so setting one value of the pair briefly shows a
                // ratio that still uses the old value of the other.
                _numberOfHoldItems = value; UpdateHoldPercentageBar();
            }
        }

        public int CurrentMaxHold
        {
            get { return _currentMaxHold; }
            set
            {
                _currentMaxHold = value; UpdateHoldPercentageBar();
            }
        }

        public override bool HasSecondary { get { return false; } }

        public RectTransform GetDiagramContainer()
        {
            return DiagramContainer;
        }

        public RectTransform GetProspectContainer()
        {
            return ProspectsGrid;
        }

        public RectTransform GetHoldContainer()
        {
            return HoldGrid;
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Hold/Hold"; } }

        public void Initialise(PossessionPresentation shipPresentation)
        {
            Name.text = shipPresentation.NameWithoutSuffix;
            ModelName.text = shipPresentation.BaseName;

            // The jettison button gets a fixed tooltip. Its click is handled by whoever reads
            // JettisonButton through the interface.
            Tooltip.Bind(JettisonButton.gameObject, "Jettison cargo");
        }

        public void SetOccupiedHold(int current, int max)
        {
            // Max is set first, so the intermediate redraw uses the old count, and the second
            // redraw shows the final pair.
            CurrentMaxHold = max;
            NumberOfHoldItems = current;
        }

        public void SetEnhancements(KeyValuePair<int, int> quarters, KeyValuePair<int, int> hold, KeyValuePair<int, int> hull)
        {
            Hold.text = DescribeEhancement(hold);
            Quarters.text = DescribeEhancement(quarters);
            Hull.text = DescribeEhancement(hull);
        }

        /// <summary>
        /// Key is the base value and Value the modifier. For example, (12, 3) gives "12
        /// &lt;color=X&gt;+3&lt;/color&gt;" with X from TooltipHelper, (12, -2) gives "12
        /// &lt;color=X&gt;-2&lt;/color&gt;" because the minus comes from the number, and (12, 0)
        /// gives just "12".
        /// </summary>
        private string DescribeEhancement(KeyValuePair<int, int> value)
        {
            string output = value.Key + "";

            if (value.Value != 0)
            {
                output += " <color=" + TooltipHelper.GetColorForEnhancement(value.Value) + ">";

                // Value is non-zero inside this block, so the plus sign is added only for positive
                // modifiers.
                if (value.Value >= 0)
                {
                    output += "+";
                }

                output = output + value.Value + "</color>";
            }
            return output;
        }

        public void UpdateHoldPercentageBar()
        {
            // An empty hold short-circuits to zero, so a zero max with no items does not divide 0
            // by 0 into NaN. The float cast avoids integer division; for example, 3 of 12 gives
            // 0.25 instead of 0.
            if (NumberOfHoldItems != 0)
            {
                HoldBar.value = (float) NumberOfHoldItems/CurrentMaxHold;
            }
            else
            {
                HoldBar.value = 0;
            }
            // The label always shows the raw pair, for example "Hold: 3/12", whatever the bar
            // shows.
            HoldBarText.text = "Hold: " + NumberOfHoldItems + "/" + CurrentMaxHold;
        }
    }
}
