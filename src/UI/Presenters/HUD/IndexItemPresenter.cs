/*
 * One clickable entry in an index list. It wraps the Button on its own GameObject and exposes its
 * icon, label, visibility, interactability and click stream.
 */
using System;
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	public class IndexItemPresenter : Presenter, IIndexItemPresenter
	{
		public int Order { get; set; }
		public Area Area { get; set; }
		public Shop Shop { get; set; }

		public Image Icon;
		public Text TextValue;
		private Button _button;
		public AudioClip ClickSFX;

		/// <summary>
		/// The Button must sit on the same GameObject, and Awake must run before any property that
		/// uses _button. Every click plays ClickSFX.
		/// </summary>
		private void Awake()
		{
			_button = base.gameObject.GetComponent<Button>();
			_button.onClick.AddListener( () => SfxService.Play( ClickSFX ) );
		}

		UniRx.IObservable<Unit> IIndexItemPresenter.WhenClicked
		{
			get { return _button.OnClickAsObservable(); }
		}

		/// <summary>
		/// ButtonEnabled and Available both read and write the same interactable flag.
		/// </summary>
		public bool ButtonEnabled
		{
			get { return _button.interactable; }
			set { _button.interactable = value; }
		}

		/// <summary>
		/// Hides the object by deactivating it, so Hidden is the inverse of activeSelf.
		/// </summary>
		public bool Hidden
		{
			get { return !_button.gameObject.activeSelf; }
			set { _button.gameObject.SetActive( !value ); }
		}

		public Sprite ButtonIcon
		{
			get { return Icon.sprite; }
			set { Icon.sprite = value; }
		}

		public string Text
		{
			get { return TextValue.text; }
			set { TextValue.text = value; }
		}

		public bool Available
		{
			get { return _button.interactable; }
			set { _button.interactable = value; }
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/HUD/IndexItem"; }
		}

		/// <summary>
		/// Adds a listener alongside the click-sound listener from Awake and any click subscribers.
		/// </summary>
		public void SetOnClick(Action action){
			Button theButton = this.gameObject.GetComponent<Button>();
			theButton.SetOnClick(action);
		}
	}
}
