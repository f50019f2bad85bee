/*
 * Holds the controls screen's title and the action to run when the player is done. Init stores
 * both, and OnClickDone runs the stored action, so Init must run before any done click.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
	public class ControlsPresenter : Presenter, IControlsPresenter
	{
		public Candlelight.UI.HyperText Title;

		public GameObject BackButtonContainer;

		public Button DoneButton;

		private Action _backAction;

		Button IControlsPresenter.DoneButton
		{
			get
			{
				return DoneButton;
			}
		}

		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/Main Menu/Controls/GaldelioControlMapper";
			}
		}

		public void Init(string title, Action backFromControls)
		{
			Title.text = title;
			_backAction = backFromControls;
		}

		public void OnClickDone()
		{
			// Throws a NullReferenceException if Init has not supplied an action yet.
			_backAction.Invoke();
		}
	}
}
