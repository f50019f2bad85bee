/*
 * Contract for a disposable presenter of one piece of equipment. It is initialised with the
 * equipment and its quality presentation, and its button's click action and tooltip suffix are
 * supplied separately.
 */
using System;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
    public interface IEquipmentPresenter : IPresenter, IDisposable
    {
        IEquipment Equipment { get; }

        void SetButton(Action onClick, string tooltipSuffix);
        void Init(IEquipment equipment, PossessionPresentation quality);
    }
}
