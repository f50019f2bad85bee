/*
 * Shows one buy or sell row in a shop. Initialize fills the title and icon, shows the cost with a
 * sign and currency quad ("- " for buying, "+ " for selling), binds the tooltip and wires the
 * three buttons to the caller's actions. The chosen quantity lives only in the QuantityOfItems
 * text: AlterQuantity changes it, ReturnQuantity parses it back and UpdateCost multiplies the base
 * price by it. SetToBuy hides rows that don't match the current mode, and the quantity methods do
 * nothing on hidden rows.
 */
using System;
using Candlelight.UI;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Shops
{
	public class AvailabilityPresenter : Presenter, IAvailabilityPresenter
	{
		public HyperText Title;
		public Text ButtonText;
		public Text QuantityOfItems;
		public Text QuantityPlayerOwnsText;
		public GameObject Quantity;
		public GameObject IconContainer;
		public Button Button;
		public Button MoreButton;
		public Button LessButton;
		
		public HyperText Cost;
		public Image Icon;

		private const string QUAD = "<quad class=\"currency\"> ";
		
		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Shops/Availability"; }
		}
		
		public void Initialize(Availability availability, bool buy, Action onClick, Action increaseItem, Action decreaseItem, int playerOwnsQuantity, int playersInitialWealth, bool buttonInteractable)
		{

			Title.text = availability.Quality.Name;
			ButtonText.text = buy ? "Buy" : "Sell";

			string costPrefix = ((buy ? "- " : "+ ") + QUAD);
			// Buying shows Cost and selling shows SellPrice, as in "- <quad class="currency"> 50".
			Cost.text = costPrefix + (buy ? availability.Cost : availability.SellPrice);

			Icon.sprite = ImageHelper.GetIcon(availability.Quality.Image, IconSize.Small);

			Button.SetOnClick(onClick);
			MoreButton.SetOnClick(increaseItem);
			LessButton.SetOnClick(decreaseItem);

			SetBuySellButtonInteractability(buttonInteractable);

			// If the player owns none, the whole owned-quantity block is hidden rather than
			// showing 0.
			if (playerOwnsQuantity > 0)
			{
				QuantityPlayerOwnsText.text = playerOwnsQuantity.ToString();
			}
			else
				Quantity.SetActive(false);
			
			Tooltip.Bind(IconContainer, availability.Quality.Name, TooltipHelper.GetTooltipDescription(availability.Quality));
		}
		
		
		public void SetToBuy(bool playerIsBuying, bool isBuyItem)
		{
			// A buy row is shown only while buying, and a sell row only while selling.
			SetActive(isBuyItem == playerIsBuying);
		}
		
		public string ReturnCost()
		{
			return Cost.text;
		}

		public void UpdateCost(bool buy, int basePrice)
		{
			string costPrefix = ((buy ? "- " : "+ ") + QUAD);
			// Needs QuantityOfItems to hold integer text. For a purchase, base price 20 with
			// quantity "3" gives "- " plus the quad and 60.
			Cost.text = costPrefix + basePrice * int.Parse(QuantityOfItems.text);
		}
		public void UpdateQuantityIfActive(int newAmount, bool buy)
		{
			if(this.isActiveAndEnabled)
			{
				// Hides the owned counter when the amount reaches 0 and shows it again when it
				// rises.
				Quantity.SetActive(newAmount > 0);
				
				if(Quantity.activeSelf)
				{
					QuantityPlayerOwnsText.text = newAmount.ToString();
				}

				// When selling, the button is off with nothing owned. Otherwise it is on only
				// while the chosen quantity does not exceed the owned amount.
				if (!buy)
				{
					if (newAmount == 0)
					{
						Button.interactable = false;
					}
					else
					{
						Button.interactable = ReturnQuantity() <= newAmount;
					}
				}
				
				
			}
		}
		
		public void SetBuySellButtonInteractability(bool active)
		{
			Button.interactable = active;
		}
		
		public void AlterQuantity(int increaseValue, bool increase, int basePrice, bool buy, int playersCurrentWealth)
		{
			if(this.isActiveAndEnabled)
			{
				int currentQuantity = ReturnQuantity();

				// A decrease is ignored while the quantity is exactly 1.
				if (currentQuantity == 1 && increase == false)
				{
					return;
				}
				
				if (increase)
				{
					currentQuantity += increaseValue;
				}
				else
				{
					currentQuantity -= increaseValue;
				}

				QuantityOfItems.text = currentQuantity.ToString();
				UpdateCost(buy, basePrice);

			}

		}
		
		public int ReturnQuantity()
		{
			// Empty text counts as 0.
			return string.IsNullOrEmpty(QuantityOfItems.text) ? 0 : int.Parse(QuantityOfItems.text);
			
		}

		public override void Dispose()
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
