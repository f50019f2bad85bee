/*
 * Contract for a presenter whose only member is one container rect.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Officers
{
    public interface IJournalPresenter : IPresenter
    {
        RectTransform Container { get; }
    }
}
