/*
 * Contract for the controls screen: Init takes a title and the back callback, alongside a Done
 * button and an OnClickDone handler.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
    public interface IControlsPresenter : IPresenter
    {
        void Init(string title, Action backFromControls);

        Button DoneButton { get; }

        void OnClickDone();
    }
}
