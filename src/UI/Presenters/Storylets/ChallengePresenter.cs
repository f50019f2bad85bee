/*
 * Sets up one challenge badge in a storylet. It shows the challenge's small icon and binds a
 * tooltip stating the success chance. It tints the dice icon by difficulty group.
 */
using Priderel.Presentation.Enums;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Colors;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	using global::Galdelio.Assets.Code.Galdelio.Utilities;

	public class ChallengePresenter : Presenter, IChallengePresenter
    {
        public Image Icon;
        public Image DiceIcon;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/Challenge"; }
        }

        public void Initialize(ChallengePresentation challenge)
        {
            Icon.sprite = ImageHelper.GetIcon(challenge.ImageName, IconSize.Small);
            // With Name "Cunning" and TargetNumber 60, the tooltip reads "Your Cunning gives you a
            // <b>60% chance of success</b>".
            Tooltip.Bind(gameObject, string.Empty, "Your " + challenge.Name + " gives you a <b>" + challenge.TargetNumber + "% chance of success</b>");

            // medium is orange and hard is red. Every other group, including any value not listed,
            // falls through to green.
            switch (challenge.ChallengeLevel)
            {
                case ChallengeGroup.medium:
                    DiceIcon.color = UIColors.ChallengeOrange;
                    break;
                case ChallengeGroup.hard:
                    DiceIcon.color = UIColors.ChallengeRed;
                    break;
                default:
                    DiceIcon.color = UIColors.ChallengeGreen;
                    break;
            }
        }
    }
}
