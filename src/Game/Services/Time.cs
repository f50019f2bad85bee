/*
 * Exposes a one-second tick stream built with UniRx's Observable.Interval, which emits 0, 1, 2 and
 * so on, each subscriber getting its own timer from subscription.
 */
using System;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
  public class Time : ITime
  {
    private readonly UniRx.IObservable<long> _timeSubject;
    public Time()
    {
      _timeSubject = Observable.Interval(TimeSpan.FromSeconds(1));
     }
    
    public UniRx.IObservable<long> WhenTicks
    {
      get { return _timeSubject; }
    }
  }
}
