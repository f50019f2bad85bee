namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	/// <summary>
	/// The developer panel; it opens on its own hotkey, so callers only need it constructed.
	/// </summary>
	public interface IDebugController : IController
	{
	}
}
