/*
 * Reports whether playtesting is on, and sets playtesting up for a given SceneBehaviour.
 */
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IPlaytestService
	{
		bool Playtesting();

		void InitialisePlaytesting(SceneBehaviour currentScene);
	}
}
