using System;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	/// <summary>
	/// A presenter placed in the primary or secondary panel slot.
	/// </summary>
	public interface IPanelPresenter : IPresenter
	{
		PanelOrder CurrentLocation { get; set; }

		// Whether this panel allow a secondary panel to be shown
		bool HasSecondary { get; }

		void Show();

		void Hide();

		// Sets delegate interface for handling a panel's methods
		void SetToggleFunctions(Action show, Action hide);
	}
}
