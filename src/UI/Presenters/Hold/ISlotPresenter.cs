/*
 * Contract for a presenter whose only member is the container rect for its quality.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
    public interface ISlotPresenter : IPresenter
    {
        RectTransform QualityContainer { get; }
    }
}
