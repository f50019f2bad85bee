/*
 * Fills a small status icon from a possession presentation. Setup sets the icon sprite from the
 * image name, writes the level-and-modifier string into the hypertext field, and binds a hover
 * tooltip.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities
{
    public class StatusWithNumber : Presenter, IStatusWithNumber
    {
        public Image Icon;
        public Candlelight.UI.HyperText Number;

        public void Setup(PossessionPresentation presentation)
        {
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
            Number.text = presentation.LevelAndModifier;

            // The tooltip is bound to this root object, so hovering anywhere over the icon or the
            // number shows the name and description.
            Tooltip.Bind(
                gameObject: gameObject,
                title: presentation.Name,
                body: presentation.Description);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Generic/Quality Icons/StatusWithNumber"; }
        }
    }
}
