/*
 * Declares Init and a Display call for a message string; supressDate is optional and defaults to
 * false.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IOnScreenMessageService
	{
		void Init();

		void Display(string message, bool supressDate = false);
	}
}
