/*
 * Exposes a UniRx observable of long tick values for subscribers.
 */
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface ITime
	{
		IObservable<long> WhenTicks { get; }
	}
}
