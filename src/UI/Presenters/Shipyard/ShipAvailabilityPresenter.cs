/*
 * Fills one ship entry in the shipyard with its name and its armour, quarters, hold, handling and
 * cost written as plain numbers.
 */
using Candlelight.UI;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using Button = UnityEngine.UI.Button;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Shipyard
{
	public class ShipAvailabilityPresenter : Presenter, IShipAvailabilityPresenter
	{
		public HyperText Title;
		public HyperText Armour;
		public HyperText Quarters;
		public HyperText Hold;
		public HyperText Handling;
		public HyperText Cost;

		public Button TradeButton;
		
		
		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/Shipyard/ShipAvailability";
			}
		}
		
		public void Initialize(Quality ship, int armour, int quarters, int hold, int handling, int cost)
		{
			Title.text = ship.Name;
			Armour.text = armour.ToString();
			Quarters.text = quarters.ToString();
			Hold.text = hold.ToString();	
			Handling.text = handling.ToString();
			Cost.text = cost.ToString();
			// Initialize always leaves the trade button non-interactable.
			TradeButton.interactable = false;
		}
		
		
	}
}
