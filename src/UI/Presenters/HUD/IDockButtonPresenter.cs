using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	/// <summary>
	/// The docking button shown in world space above a dock.
	/// </summary>
	public interface IDockButtonPresenter : IPresenter
	{
	}
}
