/*
 * Shows one equipment item as an icon, keeping the equipment and its presentation so a tooltip and
 * click action can be attached later. Init must run before SetButton, because SetButton builds the
 * tooltip from the stored presentation. The stored equipment is exposed to callers through the
 * interface.
 */
using System;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
    public class EquipmentPresenter : Presenter, IEquipmentPresenter
    {
        public Image Icon;
        public Button MoveItem;
        private IEquipment _equipment;
        private PossessionPresentation _qualityPresentation;

        IEquipment IEquipmentPresenter.Equipment { get { return _equipment; } }

        public void SetButton(Action onClick, string tooltipSuffix)
        {
            MoveItem.onClick.RemoveAllListeners();
            // Listeners are cleared first, so repeated calls replace the click action instead of
            // stacking it.
            MoveItem.onClick.AddListener(delegate { onClick(); });

            // The suffix is appended directly after the helper's description, so any spacing or
            // line break has to be part of the suffix.
            Tooltip.Bind(gameObject
                 , title: _qualityPresentation.Name
                 , body: TooltipHelper.GetTooltipDescription(_qualityPresentation) + tooltipSuffix);
        }

        public void Init(IEquipment equipment, PossessionPresentation quality)
        {
            _equipment = equipment;
            Icon.sprite = ImageHelper.GetIcon(quality.ImageName, IconSize.Small);

            _qualityPresentation = quality;
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Hold/EquipmentPresenter"; } }
    }
}
