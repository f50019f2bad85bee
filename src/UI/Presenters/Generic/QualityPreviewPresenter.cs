/*
 * Sets up a small preview icon for a possession, choosing its frame, mask and tooltip text
 * according to whether its nature is Status.
 */
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class QualityPreviewPresenter : Presenter, IQualityPreviewPresenter
    {
        public Image Mask;
        public Image Icon;
        public Image Frame;
        public Sprite CircularSprite;

        public void Init(PossessionPresentation presentation)
        {
            // Status entries get the circular frame, an enabled mask and a tooltip with the name
            // only. Any other nature keeps the prefab's frame and mask and shows level times name;
            // for example, level 3 and "Rope" give "3 x Rope".
            if (presentation.Nature == Nature.Status)
            {
                Mask.enabled = true;
                Frame.sprite = CircularSprite;

                Tooltip.Bind(
                    gameObject: gameObject,
                    title: presentation.Name);
            }
            else
            {
                Tooltip.Bind(
                    gameObject: gameObject,
                    title: presentation.Level + " x " + presentation.Name);
            }

            // The icon sprite is assigned after either branch, so every nature gets its small
            // icon.
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Generic/Quality Icons/QualityPreview"; }
        }
    }
}
