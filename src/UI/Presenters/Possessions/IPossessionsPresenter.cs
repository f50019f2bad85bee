/*
 * Contract for the possessions view: it sets a currency quantity and exposes a container for
 * category views.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Possessions
{
    public interface IPossessionsPresenter : IPresenter
    {
        void SetCurrency(int quantity);
        RectTransform CategoryContainer { get; }
    }
}
