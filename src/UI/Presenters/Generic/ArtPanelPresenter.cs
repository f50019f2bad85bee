/*
 * Shows a background and a foreground picture in a panel scaled to its parent's height, and swaps
 * pictures with short fades run as coroutines wrapped in UniRx observables. _forgroundVisible
 * records whether a foreground fade-in or crossfade has finished. SetImages and SetBackground read
 * that flag to choose between fading in, crossfading or fading out. Every fade phase lasts 0.25
 * seconds of unscaled time and stops early if its Image has been destroyed.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.Utilities;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class ArtPanelPresenter : PanelPresenter, IArtPanelPresenter
    {
        public Image Background;
        public Image Foreground;
        private bool _forgroundVisible;
        private bool _panelResized;

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/ArtPanel"; } }

        /// <summary>
        /// The foreground starts fully transparent and not counted as visible, so the first
        /// SetImages fades it in instead of crossfading. The resize here needs the panel's parent
        /// to be a RectTransform, because the cast throws otherwise.
        /// </summary>
        private void Awake()
        {
            _forgroundVisible = false;
            Foreground.color = Color.clear;
            ResizeArtPanel();
        }

        /// <summary>
        /// The background sprite changes at once, with no fade. If a foreground is showing, it is
        /// faded out so that only the new background remains.
        /// </summary>
        public void SetBackground(Sprite background)
        {
            Background.sprite = background;
            if (_forgroundVisible)
            {
                Observable.FromCoroutine(FadeOutForeground).Subscribe();
            }
        }

        /// <summary>
        /// The background is crossfaded only when its sprite differs. The foreground object is
        /// activated first. It is then faded in if not yet visible, or crossfaded if visible with a
        /// different sprite. A visible foreground that already has the same sprite is left alone.
        /// </summary>
        public void SetImages(Sprite background, Sprite foreground)
        {
            if (Background.sprite != background)
            {
                Observable.FromCoroutine(() => CrossfadeBackground(background)).Subscribe();
            }

            Foreground.gameObject.SetActive(true);

            if (Foreground.sprite != foreground || !_forgroundVisible )
            {
                if (_forgroundVisible)
                {
                    Observable.FromCoroutine(() => CrossfadeForeground(foreground)).Subscribe();
                }
                else
                {
                    Observable.FromCoroutine(() => FadeInForeground(foreground)).Subscribe();
                }
            }
        }


        /// <summary>
        /// Scales uniformly so the panel's height matches its parent's. For example, a 540-high
        /// panel under a 1080-high parent gets a scale of 2 on x and y, which keeps its aspect
        /// ratio.
        /// </summary>
        private void ResizeArtPanel()
        {
            RectTransform parent = (RectTransform)Trans.parent;
            float parentHeight = parent.rect.height;
            float ourHeight = Trans.rect.height;
            Trans.localScale = new Vector3(parentHeight / ourHeight, parentHeight / ourHeight, 1f);
            _panelResized = true;
        }

        /// <summary>
        /// Sets the foreground's offsets so its rect reaches beyond its anchors, to the left and
        /// upward, by the amount the sprite's height exceeds ImageHelper.DefaultIconSize. A sprite
        /// exactly at the default size gives zero offsets, and a shorter one gives a negative
        /// amount that shrinks the rect.
        /// </summary>
        private void ResizeInnerPanel(Sprite targetArtwork)
        {
            float targetSize = targetArtwork.rect.height;
            float innerSizeToSet = targetSize - ImageHelper.DefaultIconSize;
            Foreground.rectTransform.offsetMin = new Vector2(-innerSizeToSet, 0f);
            Foreground.rectTransform.offsetMax = new Vector2(0f, innerSizeToSet);
        }

        /// <summary>
        /// Darkens from white to black, swaps the sprite while the image is black, then brightens
        /// back to white, so the swap happens at the dark point. Color.Lerp clamps its factor, so a
        /// count that overshoots on the last frame still lands exactly on black or white.
        /// </summary>
        private IEnumerator CrossfadeBackground(Sprite newSprite)
        {
            float count = 0f, fadeTime = 0.25f;
            while (count < fadeTime)
            {
                if (Background == null)
                {
                    yield break;
                }

                // This steps by the unscaled frame time, so the fade lasts 0.25 seconds, also
                // while the game is paused.
                count += Time.unscaledDeltaTime;
                Background.color = Color.Lerp(Color.white, Color.black, count / fadeTime);
                yield return null;
            }

            Background.sprite = newSprite;
            count = 0f;

            while (count < fadeTime)
            {
                if (Background == null)
                {
                    yield break;
                }

                count += Time.unscaledDeltaTime;
                Background.color = Color.Lerp(Color.black, Color.white, count / fadeTime);
                yield return null;
            }
        }

        /// <summary>
        /// Follows the same two phases as the background, but fades through transparency. The new
        /// sprite and its rect size are applied while the image is invisible. The visible flag is
        /// set only if both phases run to the end.
        /// </summary>
        private IEnumerator CrossfadeForeground(Sprite newSprite)
        {
            float count = 0f, fadeTime = 0.25f;
            while (count < fadeTime)
            {
                if (Foreground == null)
                {
                    yield break;
                }

                count += Time.unscaledDeltaTime;
                Foreground.color = Color.Lerp(Color.white, Color.clear, count / fadeTime);
                yield return null;
            }

            Foreground.sprite = newSprite;
            ResizeInnerPanel(newSprite);
            count = 0f;

            while (count < fadeTime)
            {
                if (Foreground == null)
                {
                    yield break;
                }

                count += Time.unscaledDeltaTime;
                Foreground.color = Color.Lerp(Color.clear, Color.white, count / fadeTime);
                yield return null;
            }

            _forgroundVisible = true;
        }

        /// <summary>
        /// The sprite and its size are applied before the fade starts, so the picture never appears
        /// at the wrong size.
        /// </summary>
        private IEnumerator FadeInForeground(Sprite newSprite)
        {
            float count = 0f, fadeTime = 0.25f;
            Foreground.sprite = newSprite;
            ResizeInnerPanel(newSprite);
            while (count < fadeTime)
            {
                if (Foreground == null)
                {
                    yield break;
                }

                count += Time.unscaledDeltaTime;
                Foreground.color = Color.Lerp(Color.clear, Color.white, count / fadeTime);
                yield return null;
            }

            _forgroundVisible = true;
        }


        /// <summary>
        /// The visible flag is cleared only after the fade completes; an early break leaves it as
        /// it was.
        /// </summary>
        private IEnumerator FadeOutForeground()
        {
            float count = 0f, fadeTime = 0.25f;
            while (count < fadeTime)
            {
                if (Foreground == null)
                {
                    yield break;
                }

                count += Time.unscaledDeltaTime;
                Foreground.color = Color.Lerp(Color.white, Color.clear, count / fadeTime);
                yield return null;
            }

            _forgroundVisible = false;
        }

        public override bool HasSecondary
        {
            get { return false; }
        }
    }
}
