/*
 * Hold slot presenter that exposes its Container RectTransform to callers as the ISlotPresenter
 * quality container.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
	public class SlotPresenter : Presenter, ISlotPresenter
	{
		public RectTransform Container;

		RectTransform ISlotPresenter.QualityContainer {
			get { return Container; }
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Hold/SlotPresenter"; }
		}
	}
}
