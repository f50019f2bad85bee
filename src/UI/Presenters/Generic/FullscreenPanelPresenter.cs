/*
 * Provides a full-screen panel whose container is exposed through its interface, and which closes
 * by playing the "FadeOut" animator state. FadeAndDestroy stores the caller's callback, which runs
 * only when CallOnDestroy is invoked; nothing in this class invokes it.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class FullscreenPanelPresenter : Presenter, IFullscreenPanelPresenter
    {
        public RectTransform Container;
        public Animator Animator;

        private const string FadeOutAnim = "FadeOut";
        private Action _fadeoutCallback;
        RectTransform IFullscreenPanelPresenter.Container { get { return Container; } }

        public void FadeAndDestroy(Action callback)
        {
            _fadeoutCallback = callback;
            Animator.Play(FadeOutAnim);
        }

        /// <summary>
        /// Without an earlier FadeAndDestroy the callback is null and nothing runs; a second
        /// FadeAndDestroy replaces the stored callback.
        /// </summary>
        public void CallOnDestroy()
        {
            if (_fadeoutCallback != null)
            {
                _fadeoutCallback();
            }
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/Panel-fullscreen"; } }
    }
}
