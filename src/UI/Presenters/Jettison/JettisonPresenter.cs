/*
 * Shows how full the cargo hold is while cargo is chosen for jettisoning. Initialise stores the
 * hold capacity and whether cancelling is allowed. Assigning OccupiedHold redraws the fill and the
 * "occupied/capacity" text against that stored capacity, so Initialise has to run first. Confirm
 * and cancel clicks are exposed as UniRx observables, and the two containers are exposed through
 * the interface.
 */
using System.Collections.Generic;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Jettison
{
	public class JettisonPresenter : Presenter, IJettisonPresenter
	{
		public RectTransform Hold;
		public RectTransform Jettison;
		public Image HoldPercent;
		public HyperText HoldText;
		public Button ConfirmJettisonButton;
		public Button CancelJettisonButton;
		
		private int _hold;
		private int _occupiedHold;
		
		RectTransform IJettisonPresenter.Hold{ get { return Hold; } }
		RectTransform IJettisonPresenter.Jettison{ get { return Jettison; } }

		public Dictionary<Quality, int> JettisonItems { get; private set; }
		/// <summary>
		/// Each read returns a click observable taken from the button for the caller to subscribe
		/// to.
		/// </summary>
		public IObservable<Unit> ConfirmJettison { get { return ConfirmJettisonButton.OnClickAsObservable(); } }
		public IObservable<Unit> CancelJettison { get { return CancelJettisonButton.OnClickAsObservable(); } }

		public override string PrefabPath { get { return "Prefabs/UI/Views/Jettison/JettisonUI"; } }

		public void Initialise(int hold, bool allowCancel)
		{
			_hold = hold;
			CancelJettisonButton.interactable = allowCancel;
		}

		public void UpdateCanCancel(int maxHold, int occupiedHold)
		{
			// Cancel is allowed only once the cargo fits: 12 of 10 disables it, and 10 of 10
			// enables it.
			CancelJettisonButton.interactable = occupiedHold <= maxHold;
		}

		public override void Dispose()
		{
			Object.Destroy(gameObject);
		}

		public int OccupiedHold
		{
			get { return _occupiedHold; }
			set
			{ 
				_occupiedHold = value;
				UpdateHoldFillAmount(_occupiedHold);
			}
		}

		private void UpdateHoldFillAmount(int occupiedHold)
		{
			// The float cast keeps a fraction: 5 of 8 gives a fill of 0.625 and the text "5/8".
			HoldPercent.fillAmount = (float) occupiedHold/ _hold;
			HoldText.text = occupiedHold + "/" + _hold;
		}
	}
}
