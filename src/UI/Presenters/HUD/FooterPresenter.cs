/*
 * Footer HUD with the XP bar, navigation buttons and a level-up glow. Setting CurrentXP or MaxXP
 * stores the value and calls Redraw, which updates the bar and rebinds the tooltips. On its first
 * full run, Redraw also attaches click sounds to the buttons. The buttons are exposed to other
 * code through explicit IFooterPresenter properties.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	public class FooterPresenter : Presenter, IFooterPresenter
	{
		public Slider XPBar;
		public Button HoldButton;
		public Button PossessionsButton;
		public Button ProfileButton;
		public Button JournalButton;
		public Button ScoutButton;
		public Button ChartButton;
		public Button OfficersButton;
		public Button MenuButton;
		public Button CharProgressionButton;
		public Animator LevelSpend;
		public AudioClip ClickSFX;

		private int _currentXp;
		private int _maxXp;
		/// <summary>
		/// Guards the one-time listener registration, because Redraw runs on every XP change.
		/// </summary>
		private bool _clickSoundsAdded;

		private const string LevelSpendAnimTrigger = "LevelAvailable";

		/// <summary>
		/// Drives the Animator bool named by LevelSpendAnimTrigger, which turns the level-up glow
		/// on or off.
		/// </summary>
		public void ShouldGlow( bool shouldGlow )
		{
			LevelSpend.SetBool( LevelSpendAnimTrigger, shouldGlow );
		}

		private void Redraw()
		{
			// While MaxXP is 0 this returns before the division, the tooltips and the sound setup,
			// so none of them exist until a nonzero max arrives.
			if( MaxXP == 0 )
				return;
			// Example: CurrentXP 30 and MaxXP 120 set the slider to 0.25, and the XP tooltip reads
			// "Current Exp - (30/120)".
			XPBar.value = (float)CurrentXP / MaxXP;

			//tooltips
			Tooltip.Bind( this.HoldButton.gameObject, "Hold" );
			Tooltip.Bind( this.PossessionsButton.gameObject, "Possessions" );
			Tooltip.Bind( this.ProfileButton.gameObject, "Profile" );
			Tooltip.Bind( this.JournalButton.gameObject, "Journal" );
			Tooltip.Bind( this.OfficersButton.gameObject, "Officers" );
			Tooltip.Bind( this.ChartButton.gameObject, "Chart" );
			Tooltip.Bind( this.MenuButton.gameObject, "Main Menu" );
			Tooltip.Bind( this.CharProgressionButton.gameObject, "Character Progression" );
			Tooltip.Bind( this.XPBar.gameObject, "Current Exp - (" + CurrentXP + "/" + MaxXP + ")" );

			//audio events, added once
			if( _clickSoundsAdded )
				return;
			_clickSoundsAdded = true;
			this.HoldButton.onClick.AddListener( () => SfxService.Play( ClickSFX ) );
			this.PossessionsButton.onClick.AddListener( () => SfxService.Play( ClickSFX ) );
			this.ProfileButton.onClick.AddListener( () => SfxService.Play( ClickSFX ) );
			this.JournalButton.onClick.AddListener( () => SfxService.Play( ClickSFX ) );
			this.OfficersButton.onClick.AddListener( () => SfxService.Play( ClickSFX ) );
			// ChartButton plays a dedicated chart sound instead of ClickSFX.
			this.ChartButton.onClick.AddListener( () => SfxService.Play( SfxService.SFXList.ChartOpen ) );
			this.MenuButton.onClick.AddListener( () => SfxService.Play( ClickSFX ) );
			// ScoutButton gets no tooltip and no click sound in this method.
			this.CharProgressionButton.onClick.AddListener(() => SfxService.Play(ClickSFX));
		}

		/// <summary>
		/// Each assignment calls Redraw, so Redraw runs twice. The first run still uses the
		/// previous MaxXP.
		/// </summary>
		public void CurrentExpChanged( int currentXp, int nextLevelXpRequired )
		{
			this.CurrentXP = currentXp;
			this.MaxXP = nextLevelXpRequired;
		}

		public int CurrentXP
		{
			get
			{ 
				return _currentXp;
			}
			set
			{
				_currentXp = value;
				Redraw();
			}
		}

		public int MaxXP
		{
			get
			{ 
				return _maxXp;
			}
			set
			{ 
				_maxXp = value;
				Redraw();
			}
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/HUD/Footer"; }
		}

		public void HideFooterUIObject()
		{
			base.gameObject.SetActive( false );
		}

		public void ShowFooterUIObject()
		{
			base.gameObject.SetActive( true );
		}

		/// <summary>
		/// Explicit implementations that return the same buttons as the public fields.
		/// </summary>
		Button IFooterPresenter.HoldButton
		{
			get { return HoldButton; }
		}

		Button IFooterPresenter.PossessionsButton
		{
			get { return PossessionsButton; }
		}

		Button IFooterPresenter.ProfileButton
		{
			get { return ProfileButton; }
		}

		Button IFooterPresenter.JournalButton
		{
			get { return JournalButton; }
		}

		Button IFooterPresenter.ScoutButton
		{
			get { return ScoutButton; }
		}

		Button IFooterPresenter.ChartButton
		{
			get { return ChartButton; }
		}

		Button IFooterPresenter.OfficersButton
		{
			get { return OfficersButton; }
		}

		Button IFooterPresenter.MenuButton
		{
			get { return MenuButton; }
		}

		Button IFooterPresenter.CharProgressionButton {
			get { return CharProgressionButton;  }
		}
	}
}
