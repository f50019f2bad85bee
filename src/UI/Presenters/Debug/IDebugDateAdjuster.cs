/*
 * Debug date control: Initialize, read the wanted level, and Set, Plus and Minus click streams.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug
{
	public interface IDebugDateAdjuster: IPresenter
	{
		int GetLevelWanted();

		void Initialize();

		UniRx.IObservable<UniRx.Unit> Set { get; }

		UniRx.IObservable<UniRx.Unit> Plus {get;}

		UniRx.IObservable<UniRx.Unit> Minus {get;}
	}

}
