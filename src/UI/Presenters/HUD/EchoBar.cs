/*
 * Animated three-layer fill bar that shows changes to a value in stages. The design-time width of
 * UpBar sets the full width, and each bar's width is that width times the fill amount.
 * SetInitialValue places MainBar without animation. SetValue either snaps all three bars together
 * or starts staggered DOTween animations. Each new call kills the tweens that are still running,
 * so only the newest target is animated.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	public class EchoBar : MonoBehaviour
	{
		public Image MainBar;
		public Image DownBar;
		public Image UpBar;
		public float DeltaThreshold;

		private float _fillAmount;
		public float testFillAmount;
		private float _lastFillAmount;
		private float _maxWidth;
		private float _barHeight;

		private Sequence _mainBarSequence;
		private Sequence _downBarSequence;
		private Tweener _upTween;

		/// <summary>
		/// Timings in seconds. DownBar always waits _DELAY before it moves, and MainBar waits only
		/// when the value rises.
		/// </summary>
		private const float _DELAY = 1f;
		private const float _MAINSPEED = 0.5f;
		private const float _DOWNSPEED = 0.6f;
		private const float _UPSPEED = 0.2f;

		/// <summary>
		/// Reads the full width and height from UpBar's layout before shrinking all three bars to
		/// zero width. SetValue and SetInitialValue depend on these cached sizes, so Awake must run
		/// first.
		/// </summary>
		private void Awake()
		{
			_maxWidth = UpBar.rectTransform.sizeDelta.x;
			_barHeight = UpBar.rectTransform.sizeDelta.y;
			UpBar.rectTransform.sizeDelta = new Vector2( _maxWidth * 0, _barHeight );
			DownBar.rectTransform.sizeDelta = new Vector2( _maxWidth * 0, _barHeight );
			MainBar.rectTransform.sizeDelta = new Vector2( _maxWidth * 0, _barHeight );
		}

		private void Update()
		{
		}

		/// <summary>
		/// Sets only MainBar, with no animation. UpBar and DownBar keep their current widths until
		/// the next SetValue.
		/// </summary>
		public void SetInitialValue( float amount )
		{
			_fillAmount = amount;
			MainBar.rectTransform.sizeDelta = new Vector2( _maxWidth * amount, _barHeight );
		}

		/// <summary>
		/// Example with DeltaThreshold 0.05, going from 0.5 to 0.3: the gap of -0.2 is outside the
		/// threshold, so UpBar tweens to 0.3 over 0.2s, MainBar shrinks at once over 0.5s, and
		/// DownBar holds for 1s and then shrinks over 0.6s.
		/// </summary>
		public void SetValue( float newFillAmount )
		{
			if( newFillAmount == _fillAmount )
				return;

			Vector2 tweenVector;
			//we are under the delta threshold -> snap to the value
			if( newFillAmount - _fillAmount < DeltaThreshold
			    && newFillAmount - _fillAmount > -DeltaThreshold)
			{
				if( _upTween != null )
					_upTween.Kill( false );
				SafeSequenceKill( _downBarSequence );
				SafeSequenceKill( _mainBarSequence );

				tweenVector = new Vector2( _maxWidth * newFillAmount, _barHeight );
				UpBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta = DownBar.rectTransform.sizeDelta = tweenVector;
				_fillAmount = newFillAmount;
				return;
			}

			if( _upTween != null )
				_upTween.Kill( false );
			//change main over time, reset delay
			//up only changes if it's less
			tweenVector = UpBar.rectTransform.sizeDelta;
			// Makes UpBar start no narrower than MainBar.
			if( tweenVector.x < MainBar.rectTransform.sizeDelta.x )
			{
				UpBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
			}
			_upTween = UpBar.rectTransform.DOSizeDelta( new Vector2( _maxWidth * newFillAmount, _barHeight ), _UPSPEED ).SetEase( Ease.InSine );

			SafeSequenceKill( _downBarSequence );
			// Likewise, DownBar starts at least as wide as MainBar, so the trailing bar is visible
			// during its delay.
			if( DownBar.rectTransform.sizeDelta.x < MainBar.rectTransform.sizeDelta.x )
			{
				DownBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
			}
			_downBarSequence = DOTween.Sequence();
			_downBarSequence.AppendInterval( _DELAY );
			_downBarSequence.Append( DownBar.rectTransform.DOSizeDelta( new Vector2( _maxWidth * newFillAmount, _barHeight ), _DOWNSPEED ).SetEase( Ease.InSine ) );

			SafeSequenceKill( _mainBarSequence );
			_mainBarSequence = DOTween.Sequence();
			// Compares against the old _fillAmount, so it must run before the next line overwrites
			// it.
			_mainBarSequence.AppendInterval( ( newFillAmount > _fillAmount ) ? _DELAY : 0 );
			_fillAmount = newFillAmount;
			_mainBarSequence.Append( MainBar.rectTransform.DOSizeDelta( new Vector2( _maxWidth * newFillAmount, _barHeight ), _MAINSPEED ).SetEase( Ease.InSine ) );


		}

		private void SafeSequenceKill( Sequence seq )
		{
			if( seq != null )
				seq.Kill( false );
		}
	}
}
