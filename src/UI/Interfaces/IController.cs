namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	/// <summary>
	/// Base of every controller interface; MasterInstaller binds each controller under its
	/// interface deriving from this one.
	/// </summary>
	public interface IController
	{
	}
}
