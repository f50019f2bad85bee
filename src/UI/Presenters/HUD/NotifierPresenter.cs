/*
 * Clickable HUD badge that shows how many storylets are available. UpdateNumber drives its
 * visibility through Show and Hide, which keep _currentlyDisplayed in step with the active state.
 * The object starts inactive.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	public class NotifierPresenter : Presenter, INotifierPresenter
	{
		public Text StoryletsAvailableText;

		private int _currentNumber;
		/// <summary>
		/// Set only by Show and Hide. HideNotifierUIObject and ShowNotifierUIObject change the
		/// active state without updating it.
		/// </summary>
		private bool _currentlyDisplayed;
		private Button _button;

		private void Awake()
		{
			this.gameObject.SetActive( false );
			_button = this.gameObject.GetComponent<Button>();
		}

		public void HideNotifierUIObject()
		{
			this.gameObject.SetActive( false );
		}

		public void ShowNotifierUIObject()
		{
			this.gameObject.SetActive( true );
		}

		/// <summary>
		/// _currentNumber starts at 0, so an early UpdateNumber(0) returns at once. Example: from 0
		/// to 3, the badge shows and reads "3 storylets available".
		/// </summary>
		public void UpdateNumber( int count )
		{
			if( _currentNumber == count )
				return;
			_currentNumber = count;
			if( _currentNumber == 0 )
				Hide();
			else
			{
				if( !_currentlyDisplayed )
					Show();
				this.UpdateText( _currentNumber );
			}
		}

		public void Show()
		{
			// Refuses to show while already shown or while the count is zero or below.
			if( _currentlyDisplayed || _currentNumber <= 0 )
				return;
			gameObject.SetActive( true );
			_currentlyDisplayed = true;
		}

		public void Hide()
		{
			if( !_currentlyDisplayed )
				return;
			gameObject.SetActive( false );
			_currentlyDisplayed = false;
		}

		private void UpdateText( int storyletsAvailable )
		{
			gameObject.SetActive( true );
			// Uses the plural only above 1, so 1 reads "1 storylet available".
			if( storyletsAvailable > 1 )
				StoryletsAvailableText.text = storyletsAvailable + " storylets available";
			else
				StoryletsAvailableText.text = storyletsAvailable + " storylet available";
		}

		public void SetOnClick( Action action )
		{
			_button.SetOnClick( action );
		}

		/// <summary>
		/// Inverse of the button's interactable flag.
		/// </summary>
		public bool Disabled
		{
			get { return ( !_button.interactable ); }
			set { _button.interactable = ( !value ); }
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/HUD/Notifier"; }
		}
	}
}
