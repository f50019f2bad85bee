/*
 * Shows one change in a quality's level as a signed number beside a small icon, with the result
 * message as a hover tooltip. Initialize works out the level change from the presentation's before
 * and after values and fills the inspector-assigned Text and Image.
 */
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Tooltips;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	public class ThingResultPresenter : Presenter, IThingResultPresenter
	{
		public Text ValueText;

		public Image Icon;

		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/Storylet/ThingResultPresenter";
			}
		}

		public void Initialize(QResultPresentation resultPresentation)
		{
			int levelChange = resultPresentation.LevelAfter - resultPresentation.LevelBefore;
			// Positive changes get an explicit plus sign, while zero stays "0" and negatives
			// already carry their minus: 3 to 5 gives "+2", and 5 to 2 gives "-3".
			ValueText.text = ((levelChange <= 0) ? levelChange.ToString() : ("+" + levelChange));
			Icon.sprite = ImageHelper.GetIcon(resultPresentation.ImageName, IconSize.Small);
			Tooltip.Bind(base.gameObject, string.Empty, resultPresentation.Message);
		}
	}
}
