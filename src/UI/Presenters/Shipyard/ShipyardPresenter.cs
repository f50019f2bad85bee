/*
 * Shipyard panel that shows the shop's name and description. It reports a secondary panel, and its
 * Dispose destroys its whole object.
 */
using Candlelight.UI;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Shipyard
{
	
	public class ShipyardPresenter : PanelPresenter,IShipyardPresenter
	{
		public HyperText Title;
		public HyperText Description;
		
		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/Shipyard/Shipyard";
			}
		}
		
		public void Initialize(Shop shop)
		{
			Title.text = shop.Name;
			Description.text = shop.Description;
		}
		
		public override void Dispose()
		{
			Object.Destroy(gameObject);
		}

		public override bool HasSecondary
		{
			get { return true; }
		}
	}
}
