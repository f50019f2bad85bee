/*
 * Declares the footer, index and notifier presenter contracts for the HUD. The footer exposes its
 * buttons so callers can attach handlers, holds XP in CurrentXP and MaxXP, and can glow, hide or
 * show. The index presenter builds a titled list through AddItem. The notifier shows a number and
 * takes the action to run on click.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
    public interface IFooterPresenter : IPresenter, IDisposable
    {
        Button HoldButton { get; }
        Button PossessionsButton { get; }
        Button ProfileButton { get; }
        Button JournalButton { get; }
        Button ScoutButton { get; }
        Button ChartButton { get; }
        Button OfficersButton { get; }
        Button MenuButton { get; }
        Button CharProgressionButton { get; }
        int CurrentXP { get; set; }
        int MaxXP { get; set; }
        void CurrentExpChanged(int currentXp, int nextLevelXpRequired);
        void ShouldGlow(bool shouldGlow);
        void HideFooterUIObject();
        void ShowFooterUIObject();
    }

    public interface IIndexItemPresenter : IPresenter, IDisposable
    {
        int Order { get; set; }
        global::Priderel.Core.Area Area { get; set; }
        global::Priderel.Core.Shop Shop { get; set; }
        string Text { get; set; }
        UniRx.IObservable<UniRx.Unit> WhenClicked { get; }
        bool ButtonEnabled { get; set; }
        bool Hidden { get; set; }
        UnityEngine.Sprite ButtonIcon { get; set; }
    }

    public interface IIndexPresenter : IPresenter, IDisposable
    {
        void SetTitle(string title);
        /// <summary>
        /// Returns the created item presenter, so the caller can go on changing its text, icon,
        /// visibility, order and enabled state after adding it, and can subscribe to its clicks.
        /// </summary>
        IIndexItemPresenter AddItem(int order, string text, Action action, bool hidden);
    }

    public interface INotifierPresenter : IPresenter, IDisposable
    {
        void UpdateNumber(int number);
        void Hide();
        void Show();
        void SetOnClick(Action action);
        bool Disabled { get; set; }
        void HideNotifierUIObject();
    }
}
