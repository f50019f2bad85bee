/*
 * Title screen button view. ButtonText mirrors the inspector label, and the interface exposes both
 * clicks and pointer-enter events as UniRx streams, so the menu can react to selection as well as
 * presses. Start attaches a listener that plays the click sound through the injected SFX service.
 * SetInteractable toggles the button, and Dispose runs the base cleanup before destroying the
 * GameObject.
 */
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
	public class TitlescreenButtonPresenter : Presenter, ITitlescreenButtonPresenter
	{
		[Inject]
		private ISFXService _sfxService;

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
				return "Prefabs/UI/Views/TitleScreen/TitleScreenButton";
			}
		}

		IObservable<Unit> ITitlescreenButtonPresenter.WhenClickButton
		{
			get
			{
				return Button.OnClickAsObservable();
			}
		}

		IObservable<PointerEventData> ITitlescreenButtonPresenter.WhenSelectButton
		{
			get
			{
				return Button.OnPointerEnterAsObservable();
			}
		}

		/// <summary>
		/// Relies on Zenject having filled _sfxService before Start runs. The sound plays alongside
		/// any WhenClickButton subscribers, since both listen to the same onClick event.
		/// </summary>
		private void Start()
		{
			Button.onClick.AddListener(delegate
			{
				_sfxService.Play(ClickSFX, false);
			});
		}

		public void SetInteractable(bool interactable)
		{
			Button.interactable = interactable;
		}

		public override void Dispose()
		{
			base.Dispose();
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
