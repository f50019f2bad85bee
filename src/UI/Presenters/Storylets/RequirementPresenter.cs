/*
 * Shows one requirement icon for a storylet. It sets the icon, tooltip and a circular frame for
 * Status qualities. Interactivity follows the requirement's lock state. An optional numeric badge
 * is driven through Value. MakeCircular and MakeSquare swap the mask and frame sprites between the
 * two shapes.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	using global::Galdelio.Assets.Code.Galdelio.Utilities;

	public class RequirementPresenter : Presenter, IRequirementPresenter
    {
        private int _value;

        public Sprite CircleMask;
        public Sprite CircleBorder;
        public Sprite SquareMask;
        public Sprite SquareBorder;

        public Image Mask;
        public Image Frame;
        public Image Icon;
        public Button Button;
        public GameObject ValueCircle;
        public Text ValueText;
        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/Requirement"; }
        }

        /// <summary>
        /// true means the button is not interactable.
        /// </summary>
        public bool Disabled
        {
            get { return !Button.interactable; }
            set { Button.interactable = !value; }
        }

        /// <summary>
        /// The badge circle is shown only for values above 0. The text is still updated for 0 or
        /// negative values, but stays hidden with the circle.
        /// </summary>
        public int Value
        {
            get { return _value; }
            set
            {
                ValueCircle.SetActive(value > 0);
                ValueText.text = value.ToString();
                _value = value;
            }
        }

        public void Initialize(QRequirementPresentation requirement)
        {
            // Starts with the badge hidden. It appears only once Value is set to a positive
            // number.
            ValueCircle.SetActive(false);
            Icon.sprite = ImageHelper.GetIcon(requirement.ImageName, IconSize.Small);

            // Only Status is made circular here. Other natures keep the current mask and frame,
            // which are the prefab's unless MakeSquare or MakeCircular ran earlier.
            if (requirement.Nature == global::Priderel.Interfaces.Enums.Nature.Status)
            {
                MakeCircular();
            }
            Tooltip.Bind(gameObject, string.Empty, requirement.Tooltip);
            Disabled = requirement.IsLocked;
        }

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
