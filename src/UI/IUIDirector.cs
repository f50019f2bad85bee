/*
 * Central access to the UI: named RectTransform layers such as HUD, Modal, Chart and Tooltip, plus
 * primary and secondary panel slots addressed by PanelOrder. Presenters are placed with SetPanel
 * or SetPanels and removed with ClearPanel. Other calls toggle interaction across all panels, test
 * whether the panels are empty, set UI and font scale, and run a crossfade that takes a duration
 * and a midpoint callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI
{
	public interface IUIDirector
	{
		Transform Trans { get; }

		RectTransform World { get; }

		RectTransform HUD { get; }

		RectTransform PortIndex { get; }

		RectTransform Notifications { get; }

		RectTransform Footer { get; }

		RectTransform Creation { get; }

		RectTransform TitleScreen { get; }

		RectTransform Interaction { get; }

		RectTransform Chart { get; }

		RectTransform Modal { get; }

		RectTransform Tooltip { get; }

		RectTransform PrimaryPanel { get; }

		RectTransform SecondaryPanel { get; }

		/// <summary>
		/// Returns the chosen slot paired with its RectTransform.
		/// </summary>
		KeyValuePair<PanelOrder, RectTransform> GetCorrectPanel();

		void ClearPanel(PanelOrder panel);

		void ClearPanel(PanelOrder panel, bool keepSecondary);

		void SetPanel(IPanelPresenter presenter, PanelOrder order);

		void SetPanels(IPanelPresenter primary, IPanelPresenter secondary, bool isMinor);

		void ToggleInteractionOnAllPanels(bool disable);

		bool PanelsEmpty();

		void SetUIScale(float value);

		void SetFontScale(float value);

		void Crossfade(float duration, System.Action midpointCallback);
	}
}
