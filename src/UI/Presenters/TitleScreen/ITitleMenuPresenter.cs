/*
 * Contract for the title menu: like IMenuPresenter, except that Initialise takes the game version,
 * and MoveHighlighter takes a target rect.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
    public interface ITitleMenuPresenter : IPresenter
    {
        void DestroyMenuScreen();
        void Initialise(string gameVersion);
        GameObject ButtonContainerObject { get; }
        void MoveHighlighter(RectTransform target);
    }
}
