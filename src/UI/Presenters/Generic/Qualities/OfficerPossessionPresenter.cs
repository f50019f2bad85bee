/*
 * Presents one possession in an officer view as an icon button whose clicks are exposed as a UniRx
 * stream. Init copies the presentation's id, icon and equipped state into the view and binds a
 * tooltip. Assign and Unassign only toggle the equipped marker; the tooltip keeps the wording
 * chosen at Init.
 */
using Candlelight;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities
{
    /// <summary>
    /// Officer variant of possessions. Includes equipped status
    /// </summary>
    public class OfficerPossessionPresenter : Presenter, IOfficerPossessionPresenter
    {
        public Button Button;
        public Image Icon;
        public GameObject EquippedIcon;
        
        /// <summary>
        /// Each read returns a new click stream over the same button.
        /// </summary>
        IObservable<Unit> IOfficerPossessionPresenter.WhenClicked
        {
            get { return Button.OnClickAsObservable(); }
        }

        public void Assign()
        {
            EquippedIcon.SetActive(true);
        }

        public void Unassign()
        {
            EquippedIcon.SetActive(false);
        }

        /// <summary>
        /// Taken from presentation.Id in Init, and zero before Init runs.
        /// </summary>
        private int _officerId;
        int IOfficerPossessionPresenter.OfficerId
        {
            get { return _officerId; }
        }

        public void Init(PossessionPresentation presentation) 
        {
            _officerId = presentation.Id;
            // The sprite must be set before ResizeImage, which reads its height.
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Normal);
            ResizeImage();

            EquippedIcon.SetActive(presentation.EquipmentStatus == global::Priderel.Presentation.Enums.EquipmentStatus.Equipped);

            Tooltip.Bind(gameObject, presentation.Name, GetTooltip(presentation));
        }

        /// <summary>
        /// Builds the tooltip as the description, a blank line, then a bold italic hint whose
        /// wording depends on the equipped status at Init time.
        /// </summary>
        private string GetTooltip(PossessionPresentation presentation)
        {
            string text = string.Empty;
            text += TooltipHelper.GetTooltipDescription(presentation);
            text += "\n\n";
            if (presentation.EquipmentStatus == global::Priderel.Presentation.Enums.EquipmentStatus.Equipped)
            {
                text += "<b><i>Click to interact</i></b>";
            }
            else 
            {
                text += "<b><i>Click to interact or promote</i></b>";
            }
            return text;
        }

        /// <summary>
        /// Makes the icon rect reach left and upward by the amount the sprite's height exceeds the
        /// default icon size, multiplied by EventPreviewIconSize / DefaultIconSize. For example,
        /// with that factor at 2, a sprite 20 units taller than the default grows the rect by 40
        /// units each way.
        /// </summary>
        private void ResizeImage()
        {
            float targetSize = Icon.sprite.rect.height;
            float innerSizeToSet = targetSize - ImageHelper.DefaultIconSize;
            innerSizeToSet *= ImageHelper.EventPreviewIconSize / ImageHelper.DefaultIconSize;
            Icon.rectTransform.offsetMin = new Vector2(-innerSizeToSet, 0f);
            Icon.rectTransform.offsetMax = new Vector2(0f, innerSizeToSet);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Generic/Quality Icons/OfficerPresenter"; }
        }
    }
}
