/*
 * A full-size panel with a scrolling content area, a button area, an optional title and a close
 * button. Awake attaches the close sound, and the close action itself reaches callers as an
 * observable. Callers fill the returned containers and can clear the content, fade the panel
 * through the canvas group alpha, disable closing, and set whether the panel reports a secondary.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using UniRx;
using UniRx.Triggers;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class ScrollPanelPresenter : PanelPresenter, IScrollPanelPresenter
    {
        public RectTransform ContentContainer;
        public RectTransform ButtonContainer;
        public CanvasGroup ContainerCanvas;

        public HyperText Title;
        public Button CloseButton;

        public AudioClip CloseSFX;

        private bool _hasSecondary = false;

        private void Awake()
        {
            // This listener only plays the sound; subscribers to OnCloseClick react to the same
            // click alongside it.
            CloseButton.onClick.AddListener(delegate
            {
                SfxService.Play(CloseSFX, false);
            });
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/Panel-Full"; } }

        string IScrollPanelPresenter.Title { get { return Title.text; } set
            {
                // A null or empty title hides the title object but keeps its old text, so the
                // getter still returns the previous title.
                if (string.IsNullOrEmpty(value))
                {
                    Title.gameObject.SetActive(false);
                }
                else
                {
                    Title.gameObject.SetActive(true);
                    Title.text = value;
                }
            }
        }

        UniRx.IObservable<Unit> IScrollPanelPresenter.OnCloseClick { get { return CloseButton.OnClickAsObservable(); } }

        public void CloseDisabled(bool disabled)
        {
            CloseButton.interactable = !disabled;
        }

        public RectTransform GetContent()
        {
            return ContentContainer;
        }

        public RectTransform GetButtonContainer()
        {
            return ButtonContainer;
        }

        public void ClearContents()
        {
            if (ContentContainer.childCount > 0)
            {
                // Object.Destroy takes effect after the current frame, so the children stay in the
                // hierarchy while they are iterated, and childCount drops only afterwards.
                foreach (Transform child in ContentContainer)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        public void SetAlpha(float a)
        {
            ContainerCanvas.alpha = a;
        }

        public void SetHasSecondary(bool hasSecondary)
        {
            _hasSecondary = hasSecondary;
        }

        public override bool HasSecondary { get { return _hasSecondary; } }
    }
}
