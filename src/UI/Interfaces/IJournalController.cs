/*
 * Controller whose only added member toggles the journal.
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IJournalController : IController
	{
		void Toggle ();
	}
}
