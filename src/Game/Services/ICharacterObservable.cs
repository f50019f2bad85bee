/*
 * Publishes character changes as UniRx streams. These cover action and card counts, quality
 * levels, status, fuel, hull, crew and supplies as floats, two heat values, docking, equipment
 * slots, experience and manifest effects. The interface extends ICharacterObserver, and
 * ObserveQualityChange subscribes a callback for one quality.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.Interfaces.Observer;
using Priderel.Core.QAssoc;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Player;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public interface ICharacterObservable : ICharacterObserver
    {
        IObservable<int> WhenActionTaken { get;}
        IObservable<int> WhenCardTaken { get;}

        IObservable<CharacterQPossession> WhenQualityLevelChange { get; }
        IObservable<CharacterStatus> WhenStatusChange { get;  }
        IObservable<float> WhenFuelChange { get; }
        IObservable<float> WhenHullChange { get; }
        IObservable<float> WhenCrewChange { get; }
        IObservable<float> WhenSuppliesChange { get;  }
        IObservable<int> WhenHeatChange { get; }

        IObservable<int> WhenCharacterHeatChange { get; }
        IObservable<bool> WhenDockingChange { get; }
        IObservable<Slot> WhenEquipmentChange { get; }
        /// <summary>
        /// System.IDisposable and System.Action are written in full because System is not imported.
        /// Disposing the result ends the subscription, as with Rx subscriptions.
        /// </summary>
        System.IDisposable ObserveQualityChange(Quality quality, System.Action<CharacterQPossession> onNext);
        IObservable<int> WhenCurrentExpChange { get; }

        IObservable<List<HeatQualitativeConsequence.ManifestEffect>> WhenManifestEffectsChange { get; }
    }
}
