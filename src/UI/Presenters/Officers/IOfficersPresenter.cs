/*
 * Same single-member contract as IJournalPresenter: a presenter exposing one container rect.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Officers
{
    public interface IOfficersPresenter : IPresenter
    {
        RectTransform Container { get; }
    }
}
