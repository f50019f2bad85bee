/*
 * Shows one owned item as an icon with an optional count and lets a caller attach a single click
 * action to its move button. The presentation passed to Init is kept in Possession so callers can
 * tell which item the view shows.
 */
using System;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class ThingPossessionPresenter : Presenter, IThingPossessionPresenter
    {
        public Image Icon;
        public GameObject Quantity;
        public Text QuantityText;
        public Button MoveItem;
        public PossessionPresentation Possession { get; set; }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Generic/Quality Icons/ThingPresentor"; }
        }

        public void SetButton(Action onClick)
        {
            // Removing listeners first means a second SetButton call replaces the earlier action
            // instead of adding another.
            MoveItem.onClick.RemoveAllListeners();
            MoveItem.SetOnClick(onClick);
        }

        public void Init(PossessionPresentation presentation, bool hideCount)
        {
            // With hideCount the whole quantity object is hidden and no text is written. Otherwise
            // the level serves as the count, so level 5 shows "5".
            if (hideCount == true) { Quantity.SetActive(false); }
            else { QuantityText.text = presentation.Level.ToString(); }

            Possession = presentation;
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);

            // The tooltip body comes from TooltipHelper rather than the raw description used by
            // the status presenters.
            Tooltip.Bind(
                gameObject: gameObject,
                title: presentation.Name,
                body: TooltipHelper.GetTooltipDescription(presentation));
        }
    }
}
