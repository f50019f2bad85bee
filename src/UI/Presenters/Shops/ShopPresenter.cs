/*
 * Shop panel with a title, a description, buy and sell buttons wired to the caller's actions, a
 * container for availability rows and a close-click observable. SetPanelButtonVisibility disables
 * the button for the panel being viewed, so only a switch to the other mode can be clicked.
 * Initialize starts in the buy view.
 */
using Candlelight.UI;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Shops
{
	
	public class ShopPresenter : PanelPresenter, IShopPresenter
	{
		public HyperText Title;
		public HyperText Description;
		public Button BuyButton;
		public Button SellButton;
		public Button CloseButton;
		public RectTransform AvailabilityContainer;

		RectTransform IShopPresenter.AvailabilitiesContainer
		{
			get { return AvailabilityContainer; }
		}

		IObservable<Unit> IShopPresenter.OnCloseClick { get { return CloseButton.OnClickAsObservable(); } }

		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/Shops/Shop";
			}
		}

		public void Initialize(Shop shop, System.Action onBuyClick, System.Action onSellClick)
		{
			Title.text = shop.Name;
			Description.text = shop.Description;

			BuyButton.SetOnClick(onBuyClick);
			SellButton.SetOnClick(onSellClick);

			SetPanelButtonVisibility(true);
		}
		
		
		public override void Dispose()
		{
			Object.Destroy(gameObject);
		}
		
		public void SetPanelButtonVisibility(bool viewingBuyPanel)
		{
			// When viewing the buy panel, Buy is off and Sell is on; when viewing sell, it is the
			// reverse.
			BuyButton.interactable = !viewingBuyPanel;
			SellButton.interactable = viewingBuyPanel;
		}

		public override bool HasSecondary
		{
			get { return true; }
		}
	}
}
