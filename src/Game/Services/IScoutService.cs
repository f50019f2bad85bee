/*
 * Initialises and launches a scout, and exposes a settable ScoutIsScouting flag.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IScoutService
	{
		void InitScoutService ();

		bool ScoutIsScouting { get; set; }

		void LaunchScout ();
	}
}
