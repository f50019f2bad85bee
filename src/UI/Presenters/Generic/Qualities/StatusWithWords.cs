/*
 * Fills a worded status row from a possession presentation. It shows the icon, a bold level
 * description with the description under it, an optional level number, and a tooltip on the row's
 * button.
 */
using Priderel.Core.ExtensionMethods.EnumExtensionMethods;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities
{
    public class StatusWithWords : Presenter, IStatusWithWords
    {
        public Button Button;
        public Image Icon;
        public Candlelight.UI.HyperText Text;
        public GameObject LevelContainer;
        public Text Level;

        public void Setup(PossessionPresentation presentation)
        {
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
            // The newline is added only when a description exists. For example, "Wary" with an
            // empty description gives just "<b>Wary</b>", with no trailing blank line.
            Text.text = "<b>" + presentation.LevelDescription + "</b>" + (string.IsNullOrEmpty(presentation.Description) ? string.Empty : "\n") + presentation.Description;

            // For categories where ShouldDisplayLevel is false, the whole level container is
            // hidden and the Level text is not written.
            if (presentation.Category.ShouldDisplayLevel())
            {
                Level.text = presentation.Level.ToString();
            }
            else
            {
                LevelContainer.SetActive(false);
            }

            // Unlike StatusWithNumber, the tooltip goes on the Button's object rather than on this
            // presenter's root.
            Tooltip.Bind(
                gameObject: Button.gameObject,
                title: presentation.Name,
                body: presentation.Description);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Generic/Quality Icons/StatusWithWords"; }
        }
    }
}
