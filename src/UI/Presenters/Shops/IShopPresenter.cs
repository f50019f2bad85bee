/*
 * Contract for the shop panel. Initialize takes the shop along with buy and sell actions, closing
 * arrives through OnCloseClick, and availability lines go in AvailabilitiesContainer.
 */
using System;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Shops
{
    public interface IShopPresenter : IPanelPresenter
    {
        void Initialize(Shop shop, Action onBuyClick, Action onSellClick);
        void SetPanelButtonVisibility(bool viewingBuyPanel);
        UniRx.IObservable<Unit> OnCloseClick { get; }
        RectTransform AvailabilitiesContainer { get; }
    }
}
