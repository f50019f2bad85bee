/*
 * Root of the UI hierarchy. It exposes a RectTransform for each UI layer through the interface,
 * applies the stored UI scale and font size preferences, runs a full-screen crossfade, and tracks
 * what occupies the two side panels. The right panel holds primary contents and the left holds
 * secondary contents, which may be a full presenter or a minor one tied to the primary. SetPanel,
 * SetPanels and ClearPanel keep these three slots consistent, with MoveToPosition moving a
 * presenter between the two sides.
 */
using Candlelight.UI;
using ModestTree;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Time = UnityEngine.Time;

namespace Galdelio.Assets.Code.Galdelio.UI
{
	public class UIDirector : MonoBehaviour, IUIDirector
	{
		public Transform Trans;

		public RectTransform World;

		public RectTransform HUD;

		public RectTransform PortIndex;

		public RectTransform Notifications;

		public RectTransform PanelLeft;

		public RectTransform PanelsRight;

		public RectTransform Footer;

		public RectTransform Creation;

		public RectTransform TitleScreen;

		public RectTransform Interaction;

		public RectTransform Chart;

		public RectTransform Modal;

		public RectTransform Tooltip;

		/// <summary>
		/// Every canvas scaler in this array receives the same scale factor.
		/// </summary>
		public CanvasScaler[] Canvases;

		[Header("Fonts")]
		public HyperTextStyles Default;

		public HyperTextStyles Header1;

		public HyperTextStyles Header2;

		public HyperTextStyles Small;

		public CanvasGroup Fader;

		/// <summary>
		/// Base point sizes at a font scale of 1; UpdateFonts multiplies them by the current scale.
		/// </summary>
		public int DefaultTextSize = 15;

		public int Header1TextSize = 24;

		public int Header2TextSize = 16;

		public int SmallTextSize = 13;

		/// <summary>
		/// The presenter in the right panel, or null when that panel is empty.
		/// </summary>
		private IPanelPresenter _primaryContents;

		private IPanelPresenter _secondaryContents;

		/// <summary>
		/// The minor secondary belonging to the primary when the primary's HasSecondary is set; it
		/// is hidden while full secondary contents occupy the left panel.
		/// </summary>
		private IPanelPresenter _secondaryContentsMinor;

		[Inject]
		private IPreferencesService _preferences;

		Transform IUIDirector.Trans
		{
			get
			{
				return Trans;
			}
		}

		RectTransform IUIDirector.World
		{
			get
			{
				return World;
			}
		}

		RectTransform IUIDirector.HUD
		{
			get
			{
				return HUD;
			}
		}

		RectTransform IUIDirector.PortIndex
		{
			get
			{
				return PortIndex;
			}
		}

		RectTransform IUIDirector.Notifications
		{
			get
			{
				return Notifications;
			}
		}

		RectTransform IUIDirector.Footer
		{
			get
			{
				return Footer;
			}
		}

		RectTransform IUIDirector.Creation
		{
			get
			{
				return Creation;
			}
		}

		RectTransform IUIDirector.TitleScreen
		{
			get
			{
				return TitleScreen;
			}
		}

		RectTransform IUIDirector.Interaction
		{
			get
			{
				return Interaction;
			}
		}

		RectTransform IUIDirector.Chart
		{
			get
			{
				return Chart;
			}
		}

		RectTransform IUIDirector.Modal
		{
			get
			{
				return Modal;
			}
		}

		RectTransform IUIDirector.Tooltip
		{
			get
			{
				return Tooltip;
			}
		}

		/// <summary>
		/// The interface's primary panel is the right-hand container, and its secondary panel is
		/// the left-hand one.
		/// </summary>
		RectTransform IUIDirector.PrimaryPanel
		{
			get
			{
				return PanelsRight;
			}
		}

		RectTransform IUIDirector.SecondaryPanel
		{
			get
			{
				return PanelLeft;
			}
		}

		private void Start()
		{
			// MoveGameObjectToScene only accepts root objects, so the director is detached before
			// it is moved into a newly created "UI" scene.
			base.transform.SetParent(null);
			Scene scene = SceneManager.CreateScene("UI");
			SceneManager.MoveGameObjectToScene(base.gameObject, scene);
			// Applies the saved scale and font size, so the UI opens at the player's preferences.
			Canvases.ForEach(delegate(CanvasScaler x)
			{
				x.scaleFactor = _preferences.UIScale;
			});
			UpdateFonts(_preferences.FontSize);
		}

		public void ToggleInteractionOnAllPanels(bool disable)
		{
			if (Footer != null)
			{
				Footer.GetComponent<FooterPresenter>();
			}
		}

		public void SetUIScale(float value)
		{
			// The preference stores the truncated value while the canvases take the raw one, so
			// the scale that Start restores later can differ slightly from the live one.
			_preferences.UIScale = MathsHelpers.Truncate(value, 2);
			Canvases.ForEach(delegate(CanvasScaler x)
			{
				x.scaleFactor = value;
			});
		}

		public void SetFontScale(float value)
		{
			_preferences.FontSize = MathsHelpers.Truncate(value, 2);
			UpdateFonts(value);
		}

		private void UpdateFonts(float val)
		{
			// Rounds to the nearest whole size. A scale of 1.2 gives Default 18, Header1 28.8
			// rounded to 29, Header2 19.2 rounded to 19, and Small 15.6 rounded to 16.
			Default.FontSize = Mathf.RoundToInt(DefaultTextSize * val);
			Header1.FontSize = Mathf.RoundToInt(Header1TextSize * val);
			Header2.FontSize = Mathf.RoundToInt(Header2TextSize * val);
			Small.FontSize = Mathf.RoundToInt(SmallTextSize * val);
		}

		public void Crossfade(float duration, Action midpointCallback)
		{
			// Runs Fade as a coroutine through UniRx; the empty Subscribe is what starts it.
			Observable.FromCoroutine(() => Fade(duration, midpointCallback)).Subscribe();
		}

		private IEnumerator Fade(float duration, Action midpointAction)
		{
			// Blocks input while the fader goes from clear to opaque.
			Fader.blocksRaycasts = true;
			float timeElapsed = 0f;
			while (timeElapsed < duration)
			{
				// Unscaled time keeps the fade running even while Time.timeScale is zero.
				timeElapsed += Time.unscaledDeltaTime;
				// Lerp clamps its factor, so a last frame that overshoots the duration still ends
				// at alpha 1. With a duration of 0.5 and frames of 0.2, alpha goes 0.4, then 0.8,
				// then 1.
				Fader.alpha = Mathf.Lerp(0f, 1f, timeElapsed / duration);
				yield return null;
			}
			// Called once the screen is fully covered, so whatever it changes happens out of
			// sight. With a duration of 0 or less, both loops are skipped and it runs at once.
			midpointAction();
			timeElapsed = 0f;
			// Input is released as soon as the reveal starts, not when it ends.
			Fader.blocksRaycasts = false;
			while (timeElapsed < duration)
			{
				timeElapsed += Time.unscaledDeltaTime;
				Fader.alpha = Mathf.Lerp(1f, 0f, timeElapsed / duration);
				yield return null;
			}
		}

		private IEnumerator WaitforScenes(Action finalAction)
		{
			bool scenesFinished = false;
			while (!scenesFinished)
			{
				bool finished = true;
				for (int i = 0; i < SceneManager.sceneCount; i++)
				{
					if (!SceneManager.GetSceneAt(i).isLoaded)
					{
						finished = false;
					}
				}
				scenesFinished = finished;
				yield return null;
			}
			finalAction();
		}

		public KeyValuePair<PanelOrder, RectTransform> GetCorrectPanel()
		{
			// While the right panel is empty, new content goes there as primary; otherwise it goes
			// to the left panel as secondary.
			if (_primaryContents == null)
			{
				return new KeyValuePair<PanelOrder, RectTransform>(PanelOrder.Primary, PanelsRight);
			}
			return new KeyValuePair<PanelOrder, RectTransform>(PanelOrder.Secondary, PanelLeft);
		}

		public bool PanelsEmpty()
		{
			// The minor secondary is not counted.
			return _primaryContents == null && _secondaryContents == null;
		}

		public void ClearPanel(PanelOrder panel)
		{
			ClearPanel(panel, false);
		}

		public void ClearPanel(PanelOrder panel, bool keepSecondary)
		{
			switch (panel)
			{
			case PanelOrder.Primary:
				if (_primaryContents == null)
				{
					break;
				}
				// Unless keepSecondary is set, the primary's minor secondary is destroyed along
				// with it.
				if (_primaryContents.HasSecondary && !keepSecondary)
				{
					_secondaryContentsMinor.Destroy();
					_secondaryContentsMinor = null;
				}
				_primaryContents.Destroy();
				_primaryContents = null;
				// Any full secondary is then promoted to the right panel, and MoveToPosition also
				// clears _secondaryContents.
				if (_secondaryContents != null)
				{
					MoveToPosition(_secondaryContents, PanelOrder.Primary);
				}
				break;
			case PanelOrder.Secondary:
				if (_secondaryContents != null)
				{
					_secondaryContents.Destroy();
					_secondaryContents = null;
					// Brings back the minor secondary that was hidden when this full secondary
					// arrived.
					if (_primaryContents.HasSecondary)
					{
						_secondaryContentsMinor.Show();
					}
				}
				break;
			}
		}

		/// <summary>
		/// The slot is cleared first, so what occupied it is destroyed; for the primary slot, the
		/// secondary promoted by the clear goes back to its own slot.
		/// </summary>
		public void SetPanel(IPanelPresenter presenter, PanelOrder order)
		{
			// With keepSecondary false, clearing the primary slot also destroys the primary's
			// minor secondary.
			ClearPanel(order);
			switch (order)
			{
			case PanelOrder.Primary:
				if (_primaryContents != null)
				{
					// At this point _primaryContents can only be a secondary that ClearPanel just
					// promoted. Moving it back also sets _primaryContents to null before the new
					// presenter takes the slot.
					MoveToPosition(_primaryContents, PanelOrder.Secondary);
				}
				_primaryContents = presenter;
				// Only the slot and CurrentLocation are recorded; the presenter's transform is not
				// reparented here.
				_primaryContents.CurrentLocation = PanelOrder.Primary;
				break;
			case PanelOrder.Secondary:
				// Expects a primary to be present, since its HasSecondary is read.
				if (_primaryContents.HasSecondary)
				{
					_secondaryContentsMinor.Hide();
				}
				_secondaryContents = presenter;
				_secondaryContents.CurrentLocation = PanelOrder.Secondary;
				break;
			}
		}

		/// <summary>
		/// The current primary is pushed to the left panel, in place of the secondary there, which
		/// is destroyed. A minor secondary hides when full secondary contents exist; a non-minor
		/// secondary must not be null.
		/// </summary>
		public void SetPanels(IPanelPresenter primary, IPanelPresenter secondary, bool isMinor)
		{
			if (_primaryContents != null)
			{
				if (_secondaryContents != null)
				{
					// Not set to null here, because MoveToPosition overwrites _secondaryContents
					// right after.
					_secondaryContents.Destroy();
				}
				MoveToPosition(_primaryContents, PanelOrder.Secondary);
			}
			_primaryContents = primary;
			_primaryContents.CurrentLocation = PanelOrder.Primary;
			if (isMinor)
			{
				_secondaryContentsMinor = secondary;
				if (_secondaryContentsMinor != null)
				{
					_secondaryContentsMinor.CurrentLocation = PanelOrder.Secondary;
					// At this point _secondaryContents is the old primary just moved left, if
					// there was one, so the minor secondary hides behind it.
					if (_secondaryContents != null)
					{
						_secondaryContentsMinor.Hide();
					}
				}
				return;
			}
			_secondaryContents = secondary;
			_secondaryContents.CurrentLocation = PanelOrder.Secondary;
		}

		private void MoveToPosition(IPanelPresenter presenter, PanelOrder order)
		{
			// Moving a presenter to the slot it already holds changes nothing.
			if (presenter.CurrentLocation == order)
			{
				return;
			}
			switch (order)
			{
			case PanelOrder.Primary:
				presenter.CurrentLocation = order;
				// Passing false keeps the local position, rotation and scale, so the presenter is
				// placed relative to its new panel.
				presenter.Trans.SetParent(PanelsRight, false);
				_primaryContents = presenter;
				// Clears the slot the presenter came from, which assumes it held the other side's
				// contents.
				_secondaryContents = null;
				break;
			case PanelOrder.Secondary:
				presenter.CurrentLocation = order;
				presenter.Trans.SetParent(PanelLeft, false);
				_secondaryContents = presenter;
				_primaryContents = null;
				break;
			}
		}
	}
}
