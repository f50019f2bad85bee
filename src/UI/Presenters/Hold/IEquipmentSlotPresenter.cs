/*
 * Contract for a disposable presenter of one equipment slot. Init binds it to a Slot, AddEquipment
 * places an equipment presenter in it, which SlottedEquipment then exposes, and callers set
 * interactivity, click handling and highlighting.
 */
using System;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
    public interface IEquipmentSlotPresenter : IPresenter, IDisposable
    {
        IEquipmentPresenter SlottedEquipment { get; }
        Slot Slot { get; }
        void Init(Slot slot);
        void Interactable(bool interactive);
        void SetOnClick(Action onClick);
        RectTransform QualityContainer { get; }

        void AddEquipment(IEquipmentPresenter equipment);

        void Highlight();
    }
}
