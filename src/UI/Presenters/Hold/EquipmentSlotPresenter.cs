/*
 * Shows one equipment slot on the hold screen. Init stores the slot, picks the icon sprite for its
 * category and, when nothing is equipped, binds a tooltip naming the slot type. A caller places an
 * equipment presenter in QualityContainer and records it with AddEquipment, so that Destroy
 * removes the equipment before the slot itself. The click action, the interactable state and a
 * glow highlight are set from outside.
 */
using System;
using Priderel.Interfaces.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
    public class EquipmentSlotPresenter : Presenter, IEquipmentSlotPresenter
    {
        public RectTransform EquipmentContainer;
        public Button Button;
        public CanvasGroup EquipmentCanvas;
        public Image Glow;
        public Image Icon;

        /// <summary>
        /// One sprite for each slot category that SetupIcon handles.
        /// </summary>
        [Header("Sprites")]
        public Sprite WeaponSmall;
        public Sprite WeaponLarge;
        public Sprite Bridge;
        public Sprite Plating;
        public Sprite Aux;

        private Slot _slot;
        private IEquipmentPresenter _equipment;

        IEquipmentPresenter IEquipmentSlotPresenter.SlottedEquipment { get { return _equipment; } }

        Slot IEquipmentSlotPresenter.Slot { get { return _slot; } }

        RectTransform IEquipmentSlotPresenter.QualityContainer { get { return EquipmentContainer; } }

        public void AddEquipment(IEquipmentPresenter equipment)
        {
            // Recording the presenter is what lets Destroy tear it down and lets callers read it
            // back as SlottedEquipment.
            _equipment = equipment;
        }

        public void Init(Slot slot)
        {
            _slot = slot;
            SetupIcon(slot.Category);

            // No slot tooltip is bound for an occupied slot.
            if (slot.EquippedItem == null)
            {
                Tooltip.Bind(gameObject, GetTooltip(slot.Category));
            }
        }

        /// <summary>
        /// Small and large weapon slots share the armament text. Any other category returns an
        /// empty string, which is still bound as the tooltip text.
        /// </summary>
        private string GetTooltip(Category category)
        {
            switch (category)
            {
                case Category.Bridge:
                    return "Bridge slot";

                case Category.Plating:
                    return "Plating slot";

                case Category.Auxiliary:
                    return "Auxiliary slot";

                case Category.SmallWeapon:
                case Category.LargeWeapon:
                    return "Armament slot";

                default:
                    return string.Empty;
            }
        }

        public void SetOnClick(Action onClick)
        {
            Button.onClick.RemoveAllListeners();
            // Listeners are removed first, so a later call replaces the earlier action rather than
            // adding to it.
            Button.onClick.AddListener(delegate { onClick(); });
        }

        public void Interactable(bool interactive)
        {
            Button.interactable = interactive;
        }

        /// <summary>
        /// Turning off raycast blocking on the equipment canvas group stops the slotted item's
        /// elements from catching clicks and hovers. Nothing in this class turns the glow off or
        /// restores raycasts.
        /// </summary>
        public void Highlight()
        {
            Glow.enabled = true;
            EquipmentCanvas.blocksRaycasts = false;
        }

        /// <summary>
        /// A category with no case here leaves the prefab's sprite in place.
        /// </summary>
        private void SetupIcon(Category cat)
        {
            switch (cat)
            {
                case Category.Bridge:
                    Icon.sprite = Bridge;
                    break;
                case Category.Plating:
                    Icon.sprite = Plating;
                    break;
                case Category.Auxiliary:
                    Icon.sprite = Aux;
                    break;
                case Category.SmallWeapon:
                    Icon.sprite = WeaponSmall;
                    break;
                case Category.LargeWeapon:
                    Icon.sprite = WeaponLarge;
                    break;
            }
        }

        public override void Destroy()
        {
            // Equipment recorded by AddEquipment is destroyed first, then the slot itself through
            // the base class.
            if (_equipment != null) { _equipment.Destroy(); }
            base.Destroy();
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Hold/EquipmentSlotPresenter"; } }
    }
}
