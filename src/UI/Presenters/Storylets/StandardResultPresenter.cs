/*
 * Shows one standard-priority quality result: message text, small icon and an icon tooltip.
 * Results whose Nature is Thing get the square mask and border, and every other nature keeps the
 * prefab's shapes.
 */
using Candlelight.UI;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	using global::Galdelio.Assets.Code.Galdelio.Utilities;

	public class StandardResultPresenter : Presenter , IStandardResultPresenter
    {
        public HyperText Body;
        public Image Icon;
        public Image Mask, Border;
        public Sprite SquareMask, SquareBorder;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/StandardResultPresenter"; }
        }

        public void Initialize(QResultPresentation resultPresentation)
        {
            if(resultPresentation.Nature == Nature.Thing)
            {
				Mask.sprite = SquareMask;
				Border.sprite = SquareBorder;
			}
			Body.text = resultPresentation.Message;
            Icon.sprite = ImageHelper.GetIcon(resultPresentation.ImageName, IconSize.Small);
            // The tooltip is attached to the icon's GameObject only.
            Tooltip.Bind(Icon.gameObject, string.Empty, resultPresentation.Tooltip);
		}
	}
}
