using System;
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Data;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	/// <summary>
	/// This interface defines methods and properties that relate to the Title Screen and Title Screen Controller.
	/// </summary>
	public interface ITitleScreenController : IController
	{
		/// <summary>
		/// Returns an action for the caller to run; the list gives snippets that must be present.
		/// </summary>
		Action InitTitleScreen(List<SaveFileSnippet> ensurePresenceOfSnippets, TitleScreen titleScreenScript);

		/// <summary>
		/// Removes the title screen.
		/// </summary>
		void DestroyTitleScreen();
	}
}
