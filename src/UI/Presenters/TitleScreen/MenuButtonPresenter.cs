/*
 * Generic menu button view. ButtonText reads and writes the inspector label, and WhenClickButton
 * exposes clicks as a UniRx stream for whatever drives the menu. A listener added in Start plays
 * the click sound on every press. Dispose runs the base cleanup, then destroys the button's
 * GameObject.
 */
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
	public class MenuButtonPresenter : Presenter, IMenuButtonPresenter
	{
		public Button Button;

		public Text ButtonTextInspector;

		public AudioClip ClickSFX;

		public string ButtonText
		{
			get
			{
				return ButtonTextInspector.text;
			}
			set
			{
				ButtonTextInspector.text = value;
			}
		}

		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/Generic/Button";
			}
		}

		IObservable<Unit> IMenuButtonPresenter.WhenClickButton
		{
			get
			{
				return Button.OnClickAsObservable();
			}
		}

		private void Start()
		{
			Button.onClick.AddListener(delegate
			{
				SfxService.Play(ClickSFX, false);
			});
		}

		public void DeactivateButton()
		{
			Button.interactable = false;
		}

		public override void Dispose()
		{
			base.Dispose();
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
