/*
 * Contract for a menu screen with Initialise, DestroyMenuScreen and the GameObject that holds its
 * buttons.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
    public interface IMenuPresenter : IPresenter
    {
        void DestroyMenuScreen();
        void Initialise();
        GameObject ButtonContainerObject { get; }
    }
}
