/*
 * Hold slot for a prospect. It exposes its container through the interface and, after Init, shows
 * a tooltip.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
	public class ProspectSlotPresenter : Presenter, IProspectSlotPresenter
	{
		public RectTransform Container;

		RectTransform IProspectSlotPresenter.ProspectContainer
		{
			get { return this.Container; }
		}

		/// <summary>
		/// Binds a title and body tooltip to this object. It must be called explicitly, because
		/// nothing here invokes it.
		/// </summary>
		public void Init()
		{
			Tooltip.Bind( this.gameObject, "Prospect", "This feature will be implemented in a future release." );
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Hold/ProspectSlotPresenter"; }
		}
	}
}
