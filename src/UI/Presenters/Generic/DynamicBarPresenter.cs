/*
 * Animates a three-layer bar with DOTween. On each new fill value, the Up bar tweens within 0.2
 * seconds and the Down bar follows after a one-second delay. The Main bar moves at once on a drop,
 * or after the same delay on a rise. Changes smaller than DeltaThreshold skip the animation and
 * snap all three bars. Widths are fractions of the Up bar's starting width, read in Start.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class DynamicBarPresenter : Presenter, IDynamicBarPresenter
    {
        public Image MainBar;
        public Image DownBar;
        public Image UpBar;
        /// <summary>
        /// Changes whose absolute size is below this value snap instead of animating. For example,
        /// with 0.05, a move from 0.50 to 0.53 snaps, while a move from 0.50 to 0.60 animates.
        /// </summary>
        public float DeltaThreshold;
        private float _fillAmount;
        public float testFillAmount;
        private float _lastFillAmount;

        private float _maxWidth;
        private float _barHeight;

        private Sequence _mainBarSequence;
        private Sequence _downBarSequence;
        private Tweener _upTween;

        const float _DELAY = 1f;
        const float _MAINSPEED = .5f;
        const float _DOWNSPEED = .6f;
        const float _UPSPEED = .2f;

        /// <summary>
        /// Full width and height come from the Up bar as laid out in the prefab. Until Start has
        /// run, the width is zero, so SetValue would size every bar to zero width.
        /// </summary>
        void Start()
        {
            _maxWidth = UpBar.rectTransform.sizeDelta.x;
            _barHeight = UpBar.rectTransform.sizeDelta.y;
        }

        public void Initialise(Color main, Color up, Color down)
        {
            MainBar.color = main;
            UpBar.color = up;
            DownBar.color = down;
        }

        /// <param name="newFillAmount"> 0.0 to 1.0.</param>
        public void SetValue(float newFillAmount)
        {
            // An equal value returns early and leaves any running tweens untouched.
            if (newFillAmount == _fillAmount)
                return;

            if (newFillAmount - _fillAmount < DeltaThreshold && newFillAmount - _fillAmount > -DeltaThreshold)
            {
                // Every running tween is killed before the snap, so none of them can later
                // overwrite the new size.
                if (_upTween != null) _upTween.Kill();
                SafeSequenceKill(_downBarSequence);
                SafeSequenceKill(_mainBarSequence);
                Vector2 newSize = new Vector2(_maxWidth * newFillAmount, _barHeight);
                MainBar.rectTransform.sizeDelta = UpBar.rectTransform.sizeDelta = DownBar.rectTransform.sizeDelta = newSize;
                _fillAmount = newFillAmount;
                return;
            }

            if (_upTween != null) _upTween.Kill();
            // An Up bar narrower than Main is first widened to Main, so its tween starts from
            // there. On a drop from 0.8 to 0.5, Up and Main shrink at once, while Down waits one
            // second and then shrinks over 0.6 seconds, leaving a trailing segment visible.
            if(UpBar.rectTransform.sizeDelta.x < MainBar.rectTransform.sizeDelta.x)
            {
                UpBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
            }
            _upTween = UpBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _UPSPEED)
                .SetEase(Ease.InSine);

            SafeSequenceKill(_downBarSequence);
            // The Down bar gets the same widening to Main before its delayed tween is queued.
            if(DownBar.rectTransform.sizeDelta.x < MainBar.rectTransform.sizeDelta.x)
            {
                DownBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
            }
            _downBarSequence = DOTween.Sequence();
            _downBarSequence.AppendInterval(_DELAY);
            _downBarSequence.Append(DownBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _DOWNSPEED)
                .SetEase(Ease.InSine));

            SafeSequenceKill(_mainBarSequence);
            _mainBarSequence = DOTween.Sequence();
            // The delay is chosen before _fillAmount is overwritten, because the comparison needs
            // the old value. A rise waits _DELAY so Up leads and Main catches up, while a fall
            // starts Main straight away.
            _mainBarSequence.AppendInterval(newFillAmount > _fillAmount ? _DELAY : 0f);
            _fillAmount = newFillAmount;
            _mainBarSequence.Append(MainBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _MAINSPEED)
                .SetEase(Ease.InSine));
        }

        private void SafeSequenceKill(Sequence seq)
        {
            if (seq != null) seq.Kill();
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/DynamicBar"; } }
    }
}
