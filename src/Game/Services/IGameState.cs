/*
 * Declares one shared set of game-state flags that callers both read and write. GamePaused,
 * ReturningToTitleScreen and CannotChangeStorylet are UniRx ReactiveProperty<bool> values that can
 * be subscribed to; the other flags are plain bools, and this contract offers no way to observe
 * changes to them.
 */
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IGameState
	{
		void InitGameStateReactiveProperties();

		bool TitleScreen { get; set; }

		ReactiveProperty<bool> ReturningToTitleScreen { get; set; }

		bool InDeathScreen { get; set; }

		bool LoadingGame { get; set; }

		ReactiveProperty<bool> GamePaused { get; set; }

		bool InPauseMenu { get; set; }

		bool TimeStopped { get; set; }

		bool IsDocked { get; set; }

		bool IsMajorDock { get; set; }

		bool InModal { get; set; }

		bool InJettisonModal { get; set; }

		bool InChart { get; set; }

		bool PlayTestMode { get; set; }

		bool InDebugScreen { get; set; }

		ReactiveProperty<bool> CannotChangeStorylet { get; set; }

		bool HasViewedIdents { get; set; }

		bool HavePortToWarpTo { get; set; }
	}
}
