/*
 * Runs the title-screen options menu: a top-level menu with Audio, Graphics, Controls and Back
 * buttons, and subpages built fresh from presenter factories each time they open. Opening a
 * subpage hides the top-level menu by deactivating its GameObject rather than destroying it. Each
 * subpage's back action destroys the subpage and reactivates that menu. Audio sliders call the
 * music and SFX services directly, graphics dropdowns and toggles write preferences, and the scale
 * sliders call Director. Show must run first, because every other path uses _overview. Hide
 * destroys the menu and invokes the exit callback given to Show.
 */
using System;
using Rewired;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Forms;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ILogger = Galdelio.Assets.Code.Galdelio.Utilities.Logging.ILogger;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class OptionsMenuController : Controller, IOptionsMenuController
    {
        private readonly IPresenterFactory<IGenericMenu> _menuFactory;
        private readonly IPresenterFactory<IControlsPresenter> _controlsFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IPresenterFactory<ISliderFieldPresenter> _sliderFactory;
        private readonly IPresenterFactory<IDropdownField> _dropdownFactory;
        private readonly IPresenterFactory<IToggleField> _toggleFactory;
        private readonly IPreferencesService _preferences;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly IConfiguration _config;
        private readonly ILogger _logger;
        
        private Action _menuCallbackAction;
        /// <summary>
        /// Supplied by Show and invoked by Hide; it may be null.
        /// </summary>
        private Action _exitCallback;

        /// <summary>
        /// The top-level menu, kept alive while subpages are shown so it can be reactivated.
        /// </summary>
        private IGenericMenu _overview;
        /// <summary>
        /// These two dropdowns are kept so their selection callbacks can push the chosen index back
        /// into the field.
        /// </summary>
        private IDropdownField _qualityDropdownField;
        private IDropdownField _resolutionDropdownField;
        /// <summary>
        /// Holds "WxH" strings in the same order as the resolution dropdown, so SetResolution can
        /// index it with the dropdown's index.
        /// </summary>
        private string[] _resolutions;
        /// <summary>
        /// Kept so BackFromControls can destroy the controls page.
        /// </summary>
        private IControlsPresenter _controlsView;

        public OptionsMenuController(IPresenterFactory<IGenericMenu> menuFactory, 
            IPresenterFactory<IMenuButtonPresenter> buttonFactory   , 
            IPresenterFactory<ISliderFieldPresenter> sliderFactory,
            IPresenterFactory<IControlsPresenter> controlsFactory,
            IPresenterFactory<IDropdownField> dropdownFactory,
            IPresenterFactory<IToggleField> toggleFactory,
            IPreferencesService preferences,
            IMusicService musicService,
            ISFXService sfxService,
            IConfiguration config,
            ILogger logger)
        {
            _menuFactory = menuFactory;
            _controlsFactory = controlsFactory;
            _buttonFactory = buttonFactory;
            _sliderFactory = sliderFactory;
            _dropdownFactory = dropdownFactory;
            _toggleFactory = toggleFactory;
            _preferences = preferences;
            _musicService = musicService;
            _sfxService = sfxService;
            _config = config;
            _logger = logger;
        }

        public void Show(Action exitCallback)
        {
            _exitCallback = exitCallback;

            _overview = _menuFactory.Create(Director.TitleScreen);
            _overview.Init("Options", true);

            // Buttons are added to the same container in this order.
            CreateAudioButton();
            CreateGraphicsButton();
            CreateControlsButton();
            CreateBackButton();
        }

        private void CreateAudioButton()
        {
            IMenuButtonPresenter button = _buttonFactory.Create(_overview.ButtonContainer);
            button.WhenClickButton.Subscribe(x => ShowAudioOptions());
            button.ButtonText = "Audio";
        }
        private void CreateGraphicsButton()
        {
            IMenuButtonPresenter button = _buttonFactory.Create(_overview.ButtonContainer);
            button.WhenClickButton.Subscribe(x => ShowGraphicsOptions());
            button.ButtonText = "Graphics";
        }
        private void CreateControlsButton()
        {
	        IMenuButtonPresenter button = _buttonFactory.Create(_overview.ButtonContainer);
	        button.WhenClickButton.Subscribe(x => ShowControlsOptions());
	        button.ButtonText = "Controls";
        }
        private void CreateBackButton()
        {
            IMenuButtonPresenter button = _buttonFactory.Create(_overview.ButtonContainer);
            // Back on the top-level menu leaves the options screen entirely instead of returning
            // to a page.
            button.WhenClickButton.Subscribe(x => Hide());
            button.ButtonText = "Back";
        }
        private void CreateOptionsBackButton(IGenericMenu viewToHide)
        {
            IMenuButtonPresenter button = _buttonFactory.Create(viewToHide.ButtonContainer);
            // The button goes into the subpage's own container, so it appears after any fields
            // already added there, which is why every page creates it last.
            button.WhenClickButton.Subscribe(x => ShowOptions(viewToHide));
            button.ButtonText = "Back";
        }
        private void ShowAudioOptions()
        {
            HideOptions();

            IGenericMenu page = _menuFactory.Create(Director.TitleScreen);
            page.Init("Audio", true);

            ISliderFieldPresenter musicVolumeField = _sliderFactory.Create(page.ButtonContainer);
            // The slider runs from 0 to 1 and starts at the stored volume; each change goes to
            // SetAndSaveVolume.
            musicVolumeField.Init("Music Volume", 0f, 1f, _preferences.MusicVol, _musicService.SetAndSaveVolume);

            ISliderFieldPresenter sfxVolumeField = _sliderFactory.Create(page.ButtonContainer);
            sfxVolumeField.Init("SFX Volume", 0f, 1f, _preferences.SFXVol, _sfxService.SetAndSaveVolume);

            this.CreateOptionsBackButton(page);
        }
        private void ShowControlsOptions()
        {
	        HideOptions();

	        // Unlike the other pages, the controls page is created under Director.Trans and
	        // returns through a callback rather than a back button.
	        IControlsPresenter view = _controlsFactory.Create(Director.Trans);
	        view.Init("Controls", BackFromControls);

	        this._controlsView = view;
        }

        private void BackFromControls()
        {
	        ShowOptions(this._controlsView);
        }

        private void ShowGraphicsOptions()
        {
            HideOptions();

            IGenericMenu page = _menuFactory.Create(Director.TitleScreen);
            page.Init("Graphics", true);

            IDropdownField qualDropdown = _dropdownFactory.Create(page.ButtonContainer);
            // The options are Unity's QualitySettings.names, and the stored index picks the
            // starting entry.
            qualDropdown.Init("Quality:", QualitySettings.names, _preferences.QualitySetting, SetQualitySettings);
	        this._qualityDropdownField = qualDropdown;

	        // This must run before the dropdown's Init, because it fills _resolutions and returns
	        // the starting index.
	        int selectedResolution = this.SetupResolutionList();
            IDropdownField resolutionDropdown = _dropdownFactory.Create(page.ButtonContainer);
            resolutionDropdown.Init("Resolution:", this._resolutions, selectedResolution, this.SetResolution);
	        this._resolutionDropdownField = resolutionDropdown;

            IToggleField fullScreenToggle = _toggleFactory.Create(page.ButtonContainer);
            fullScreenToggle.Init("Full screen:", _preferences.FullscreenMode, SetFullScreen);

            IToggleField parallaxToggle = _toggleFactory.Create(page.ButtonContainer);
            parallaxToggle.Init("Parallax effects:", _preferences.ParallaxEnabled, SetParallax);

            ISliderFieldPresenter uiScaleSlider = _sliderFactory.Create(page.ButtonContainer);
            // Both scale sliders use the bounds in DefaultValues and send each change straight to
            // Director.
            uiScaleSlider.Init("UI Scale", DefaultValues.MinUIScale, DefaultValues.MaxUIScale, _preferences.UIScale, Director.SetUIScale);

            ISliderFieldPresenter fontScaleSlider = _sliderFactory.Create(page.ButtonContainer);
            fontScaleSlider.Init("Font Scale", DefaultValues.MinFontScale, DefaultValues.MaxFontScale, _preferences.FontSize, Director.SetFontScale);

            this.CreateOptionsBackButton(page);
        }

        private void SetParallax(bool parallaxEnabled)
        {
	        this._preferences.ParallaxEnabled = parallaxEnabled;
        }

        private void SetFullScreen(bool isFullScreen)
        {
	        this._preferences.FullscreenMode = isFullScreen;
        }

        private void SetQualitySettings(int qualitySetting)
        {
	        // The chosen index is pushed back into the dropdown before it is stored.
	        this._qualityDropdownField.UpdateValueIndex(qualitySetting);
	        this._preferences.QualitySetting = qualitySetting;
        }

        private void SetResolution(int resolution)
        {
	        this._resolutionDropdownField.UpdateValueIndex(resolution);
	        // An entry such as "1920x1080" splits on 'x' into "1920" and "1080", which become
	        // width 1920 and height 1080; no other Resolution field is set.
	        string resString = this._resolutions[resolution];
	        string w = resString.Split('x')[0];
	        string h = resString.Split('x')[1];

	        Resolution res = new Resolution
	        {
		        width = Convert.ToInt32(w),
		        height = Convert.ToInt32(h)
	        };

	        this._preferences.CurrentResolution = res;
        }

        /// <summary>
        /// Builds the list of resolutions without duplicates and returns the index of the stored
        /// one, or 0.
        /// </summary>
        private int SetupResolutionList()
        {
	        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
	        int selectedIndex = 0;
	        bool selectedFound = false;
	        foreach (Resolution res in this._preferences.AvailableResolutions)
	        {
                // Resolutions below the configured minimum in either dimension are left out.
                if(!(res.width >= _config.MinResolution.x && res.height >= _config.MinResolution.y))
                    continue;

		        string s = res.width + "x" + res.height;
		        // Each width-by-height string is listed once, and later entries with the same size
		        // are skipped.
		        if (!list.Contains(s))
		        {
			        list.Add(s);
			        // selectedIndex counts the entries added before the stored one. For the list
			        // A, B, C with B stored, A raises it to 1, B matches, and C is ignored, giving
			        // 1. With no match it ends equal to the entry count.
			        if (this._preferences.MatchStoredResoltuion(res.width, res.height))
				        selectedFound = true;
			        else if (!selectedFound)
				        selectedIndex++;
		        }
	        }

	        this._resolutions = list.ToArray();
	        // This catches the no-match case, where the index equals the length, and falls back to
	        // the first entry. An empty list also yields 0.
	        if (selectedIndex > this._resolutions.Length - 1)
		        selectedIndex = 0;
	        return selectedIndex;
        }

        public void Hide()
        {
            _overview.Destroy();
            if(_exitCallback != null)
                _exitCallback();
        }

        private void HideOptions()
        {
            // Deactivating rather than destroying keeps the top-level buttons and their
            // subscriptions for reuse.
            _overview.Trans.gameObject.SetActive(false);
        }

        private void ShowOptions(IGenericMenu viewToHide)
        {
            // The subpage is destroyed, so it is built again the next time it opens.
            viewToHide.Destroy();
            _overview.Trans.gameObject.SetActive(true);
        }
        /// <summary>
        /// This overload for the controls page always returns null, and BackFromControls ignores
        /// the result.
        /// </summary>
        private Action ShowOptions(IControlsPresenter viewToHide)
        {
	        viewToHide.Destroy();
	        _overview.Trans.gameObject.SetActive(true);

	        return null;
        }

        /// <summary>
        /// Bounds for the UI scale and font scale sliders.
        /// </summary>
        private static class DefaultValues
        {
            public const float MinUIScale = 0.75f;
            public const float MaxUIScale = 2.0f;

            public const float MinFontScale = 0.5f;
            public const float MaxFontScale = 2.0f;
        }
    }
}
