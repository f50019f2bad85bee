/*
 * Debug button with settable text and a click stream of UniRx Unit.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug
{
	public interface IDebugButtonPresenter : IPresenter
	{
		UniRx.IObservable<UniRx.Unit> WhenClickButton { get; }

		string ButtonText { get; set; }
	}

}
