/*
 * Draws one quality effect of a facet: a small icon in a circular or square frame, a numeric badge
 * and a tooltip. Init sets everything from a level. The Value property later updates the badge and
 * hides it when the value is zero or below.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
    public class FacetQualityEffectPresenter : Presenter, IFacetQualityEffectPresenter
    {
        public Image Icon;
        public Sprite CircleMask;
        public Sprite CircleBorder;
        public Sprite SquareMask;
        public Sprite SquareBorder;
        public Image Mask;
        public Image Frame;
        public GameObject ValueCircle;
        public Text ValueText;

        /// <summary>
        /// Changed only through the Value setter. Init writes the badge text but leaves this at its
        /// previous value.
        /// </summary>
        private int _value = 0;

        /// <summary>
        /// Init always shows the badge and always switches to the circular frame, even for a level
        /// of zero or below. The tooltip is bound twice on the same object: first with the
        /// description alone, then with the name-and-level heading and the description.
        /// </summary>
        public void Init(string iconName, string qualityName, string description, int level, bool setTo)
        {
            Tooltip.Bind(gameObject, description);
            Icon.sprite = ImageHelper.GetIcon(iconName, IconSize.Small);
            ValueCircle.SetActive(true);
            ValueText.text = level.ToString();
            MakeCircular();
            // A positive level gets a plus; a negative one carries its own minus, e.g. "Name -2".
            // With setTo the sign is only a space, e.g. "Name 3".
            var sign = level > 0 ? " +" : " ";
            if (setTo)
            {
                sign = " ";
            }
            Tooltip.Bind(gameObject, qualityName + sign + level, description);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterProgression/FacetQualityEffect"; }
        }

        public int Value
        {
            get { return _value; }
            // The badge is shown only for a value above zero. The text is written either way, so a
            // hidden badge still holds the last number.
            set
            {
                ValueCircle.SetActive(value > 0);
                ValueText.text = value.ToString();
                _value = value;
            }
        }

        /// <summary>
        /// The mask and border sprites are swapped as a pair so the frame shape always matches the
        /// clipping shape.
        /// </summary>
        public void MakeCircular()
        {
            Mask.sprite = CircleMask;
            Frame.sprite = CircleBorder;
        }

        public void MakeSquare()
        {
            Mask.sprite = SquareMask;
            Frame.sprite = SquareBorder;
        }
    }
}
