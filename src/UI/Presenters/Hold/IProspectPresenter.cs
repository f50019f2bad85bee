using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
	/// <summary>
	/// A prospect placed in a hold slot.
	/// </summary>
	public interface IProspectPresenter : IPresenter
	{
	}
}
