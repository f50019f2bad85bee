/*
 * Holds player settings for font size, UI scale, music and effects volume, music looping,
 * parallax, quality level, resolution and fullscreen, read and written through properties.
 * SetupPreferences prepares them, and MatchStoredResoltuion takes a width and height and returns a
 * bool.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IPreferencesService
	{
		float FontSize { get; set; }

		float UIScale { get; set; }

		float MusicVol { get; set; }

		int MusicLoop { get; set; }

		float SFXVol { get; set; }

		bool ParallaxEnabled { get; set; }

		string[] QualitySettingNames { get; }

		int QualitySetting { get; set; }

		Resolution[] AvailableResolutions { get; }

		Resolution CurrentResolution { get; set; }

		bool FullscreenMode { get; set; }

		void SetupPreferences();

		bool MatchStoredResoltuion(int width, int height);
	}
}
