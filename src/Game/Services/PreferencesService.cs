/*
 * Keeps display, audio, UI and parallax choices in PlayerPrefs, and reads or applies screen and
 * quality settings through Unity's Screen and QualitySettings. The constructor writes a default
 * for each stored key that is still missing, so the getters that follow read a real stored value.
 * Fullscreen, resolution and quality are not kept under their own keys here; they are read from
 * and written to the engine directly. PlaytestService reads the audio values from here and passes
 * them to the music and SFX services.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    /// <summary>
    /// Help interface 'Preferences' screen plus 'PlayerPrefs' to store/load user choices
    /// </summary>
    public class PreferencesService : IPreferencesService
    {
        #region Default Values
        /// <summary>
        /// These defaults are written only when their key is absent, so a value the user has saved
        /// is never overwritten at construction.
        /// </summary>
        private static class DefaultValues
        {
            public const float FontSize = 1f;
            public const float UIScale = 1f;
            public const int FullscreenMode = 1;
            public const int Parallax = 1;
            public const float MusicVol = 1f;
            public const int MusicLoop = 0;
            public const float SFXVol = 1f;
        }
        #endregion

        #region Keys
        private static class Keys
        {
            public const string FontSize = "FontSize";
            public const string UIScale = "UIScale";
            public const string MusicVol = "MusicVol";
            public const string MusicLoop = "MusicLoop";
            public const string SFXVol = "SFXVol";
            public const string FullscreenMode = "Fullscreen";
            public const string Parallax = "Parallax";
        }
        #endregion

        public PreferencesService()
        {
            EnsureDefaultValues();
        }

        /// <summary>
        /// Writes each missing key once. After a default has been stored, HasKey is true, and later
        /// constructions leave that key alone.
        /// </summary>
        private void EnsureDefaultValues()
        {
            if(!PlayerPrefs.HasKey(Keys.FontSize))      PlayerPrefs.SetFloat(Keys.FontSize, DefaultValues.FontSize);
            if(!PlayerPrefs.HasKey(Keys.UIScale))       PlayerPrefs.SetFloat(Keys.UIScale, DefaultValues.UIScale);
            if(!PlayerPrefs.HasKey(Keys.Parallax))      PlayerPrefs.SetInt(Keys.Parallax, DefaultValues.Parallax);
            if(!PlayerPrefs.HasKey(Keys.MusicVol))      PlayerPrefs.SetFloat(Keys.MusicVol, DefaultValues.MusicVol);
            if(!PlayerPrefs.HasKey(Keys.MusicLoop))     PlayerPrefs.SetInt(Keys.MusicLoop, DefaultValues.MusicLoop);
            if(!PlayerPrefs.HasKey(Keys.SFXVol))        PlayerPrefs.SetFloat(Keys.SFXVol, DefaultValues.SFXVol);

            // In a Linux player, windowed mode is forced each time the service is constructed,
            // whatever mode was in use before.
            if(Application.platform == RuntimePlatform.LinuxPlayer) Screen.fullScreen = false;
        }

        public void SetupPreferences()
        {
        }

        /// <summary>
        /// Font Size
        /// - Load/set user font size setting from PlayerPrefs
        /// </summary>
        public float FontSize
        {
            get { return PlayerPrefs.GetFloat(Keys.FontSize); }
            set { PlayerPrefs.SetFloat(Keys.FontSize, value); }
        }

        public float UIScale
        {
            get { return PlayerPrefs.GetFloat(Keys.UIScale); }
            set { PlayerPrefs.SetFloat(Keys.UIScale, value); }
        }

        /// <summary>
        /// Music Volume
        /// - Load/set user volume setting from PlayerPrefs
        /// </summary>
        public float MusicVol
        {
            get { return PlayerPrefs.GetFloat(Keys.MusicVol); }
            set { PlayerPrefs.SetFloat(Keys.MusicVol, value); }
        }

        /// <summary>
        /// Music Loop
        /// - Loads int value 0 or 1
        /// - on = true / off = false
        /// </summary>
        public int MusicLoop
        {
            // Stored as 0 or 1. Callers treat only 1 as on.
            get { return PlayerPrefs.GetInt(Keys.MusicLoop); }
            set { PlayerPrefs.SetInt(Keys.MusicLoop, value); }
        }

        /// <summary>
        /// SFX Volume
        /// - Load/set user volume setting from PlayerPrefs
        /// </summary>
        public float SFXVol
        {
            get { return PlayerPrefs.GetFloat(Keys.SFXVol); }
            set { PlayerPrefs.SetFloat(Keys.SFXVol, value); }
        }

        /// <summary>
        /// FullscreenMode
        /// - Sets fullscreen mode based on the current resolution.
        /// </summary>
        public bool FullscreenMode
        {
            get { return Screen.fullScreen; }
            // Sets fullscreen on its own and then sets the resolution again at the current width
            // and height, using the same fullscreen flag.
            set
            {
                Screen.fullScreen = value;
                Screen.SetResolution(CurrentResolution.width, CurrentResolution.height, value);
            }
        }

        /// <summary>
        /// ParallaxEnabled
        /// - Gets and sets bool to PlayerPrefs as a 1 or 0.
        /// </summary>
        public bool ParallaxEnabled
        {
            // Only a stored 1 reads as enabled; any other stored number reads as disabled.
            get { return PlayerPrefs.GetInt(Keys.Parallax) == 1; }
            set { PlayerPrefs.SetInt(Keys.Parallax, value ? 1 : 0);}
        }

        /// <summary>
        /// MatchStoredResolution
        /// - compare the width and height values passed in to the current screen values
        /// </summary>
        public bool MatchStoredResoltuion(int width, int height)
        {
            // Both width and height must equal the current screen resolution; a width that matches
            // with a height that does not returns false.
            if (width == Screen.currentResolution.width)
                if (height == Screen.currentResolution.height)
                    return true;

            return false;
        }

        public string[] QualitySettingNames
        {
             get { return QualitySettings.names; }
        }

        /// <summary>
        /// The level is an index into QualitySettingNames; for example, 0 selects the first name
        /// listed.
        /// </summary>
        public int QualitySetting
        {
            get { return QualitySettings.GetQualityLevel(); }
            set { QualitySettings.SetQualityLevel(value); }
        }

        public Resolution[] AvailableResolutions
        {
            get { return Screen.resolutions; }
        }

        public Resolution CurrentResolution
        {
            get { return Screen.currentResolution; }
            set
            {
                // The fullscreen state in effect right now is kept when the resolution changes.
                Screen.SetResolution(value.width, value.height, FullscreenMode);
            }
        }
    }
}
