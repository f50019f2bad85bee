/*
 * Contract for a presenter that returns the RectTransform of a slot picked by category and slot
 * type.
 */
using Priderel.Interfaces.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
    public interface ILocoPresenter : IPresenter
    {
        RectTransform GetSlotRect(Category cat, SlotType type);
    }
}
