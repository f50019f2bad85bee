/*
 * Contract for a disposable prospect slot presenter with a parameterless Init and a container rect
 * for its contents.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
    public interface IProspectSlotPresenter : IPresenter, IDisposable
    {
        RectTransform ProspectContainer { get; }

        void Init();
    }
}
