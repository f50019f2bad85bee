/*
 * Extension methods for UI Buttons: click wiring, plus a numeric notification badge stored as text
 * in a fixed child of the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	public static class GaldelioButtonExtensions
	{
		/// <summary>
		/// A null action or button is ignored. Each call adds another listener and leaves earlier
		/// ones in place.
		/// </summary>
		public static void SetOnClick( this Button button, Action toFireOnClick )
		{
			if( toFireOnClick == null || button == null )
				return;
			button.onClick.AddListener( () =>
			{
				toFireOnClick();
			} );
		}

		public static void ClearNotification( this Button button )
		{
			GameObject notificationObject = FetchNotificationGameObject( button );
			notificationObject.SetActive( false );
			notificationObject.GetComponentInChildren<Text>().text = "0";
		}

		/// <summary>
		/// The current count is read back from the badge text. If parsing fails, TryParse yields 0.
		/// Example: badge "3" with changeValue -5 gives -2, so the badge is cleared, hidden and
		/// reset to "0".
		/// </summary>
		public static void UpdateNotification( this Button button, int changeValue )
		{
			GameObject notificationObject = FetchNotificationGameObject( button );
			int notificationButtonValue;
			int.TryParse( notificationObject.GetComponentInChildren<Text>().text, out notificationButtonValue );
			int finalValue = notificationButtonValue + changeValue;
			if( finalValue > 0 )
			{
				notificationObject.SetActive( true );
				notificationObject.GetComponentInChildren<Text>().text = finalValue.ToString();
			}
			else
			{
				button.ClearNotification();
			}
		}

		/// <summary>
		/// Any value of 0 or less clears and hides the badge.
		/// </summary>
		public static void SetNotification( this Button button, int newValue )
		{
			GameObject notificationObject = FetchNotificationGameObject( button );
			if( newValue > 0 )
			{
				notificationObject.SetActive( true );
				notificationObject.GetComponentInChildren<Text>().text = newValue.ToString();
			}
			else
			{
				button.ClearNotification();
			}
		}

		/// <summary>
		/// Expects the badge at the button's child 1, then that child's child 2. Any failure on
		/// this path is rethrown as a generic exception.
		/// </summary>
		public static GameObject FetchNotificationGameObject( this Button button )
		{
			try
			{
				return button.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject;
			}
			catch
			{
				throw new System.Exception( "GameObject's Notification object not found to have a Notification - Check the structure of the object against FetchNotificationGameObject in GaldelioButtonExtensions." );
			}
		}
	}
}
