/*
 * Relays character changes to any number of listeners. Each kind of change has its own UniRx
 * Subject: game code calls the matching notify method to push a value, and listeners subscribe
 * through the When… properties. AsObservable hands out a read-only view, so subscribers cannot
 * push values themselves. The subjects are plain Subjects, so a subscriber only sees values pushed
 * after it subscribed and nothing is replayed. ObserveQualityChange narrows the shared quality
 * stream to a single quality.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Interfaces.Observer;
using Priderel.Core.QAssoc;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Player;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class CharacterObservable : ICharacterObserver, ICharacterObservable
    {
        private readonly Subject<int> _actionTakenSubject;
        private readonly Subject<int> _cardTakenSubject;
        private readonly Subject<CharacterQPossession> _qualityLevelChangeSubject;
		private readonly Subject<CharacterStatus> _statusChangeSubject;

		private readonly Subject<float> _fuelChangeSubject;
		private readonly Subject<float> _holdChangeSubject;
		private readonly Subject<float> _hullChangeSubject;
		private readonly Subject<float> _crewChangeSubject;

		private readonly Subject<float> _suppliesChangeSubject;
		private readonly Subject<int> _heatChangeSubject;
		private readonly Subject<int> _characterHeatChangeSubject;
		/// <summary>
		/// Backs WhenEquipmentChange and is fed by EquipmentChange.
		/// </summary>
		private readonly Subject<Slot> _slotChangeSubject;
		private readonly Subject<bool> _dockingChangeSubject;
		/// <summary>
		/// Fed by CurrentExpChange with the combined experience total.
		/// </summary>
		private readonly Subject<int> _currentExpChangeSubject;
		private readonly Subject<List<HeatQualitativeConsequence.ManifestEffect>> _manifestEffectSubject;

		public CharacterObservable()
		{
			_actionTakenSubject = new Subject<int>();
			_cardTakenSubject = new Subject<int>();
			_qualityLevelChangeSubject = new Subject<CharacterQPossession>();
			_statusChangeSubject = new Subject<CharacterStatus>();
			_fuelChangeSubject = new Subject<float>();
			_holdChangeSubject = new Subject<float>();
			_hullChangeSubject = new Subject<float>();
			_crewChangeSubject = new Subject<float>();

			_suppliesChangeSubject = new Subject<float>();
			_heatChangeSubject = new Subject<int>();
			_characterHeatChangeSubject = new Subject<int>();
			_dockingChangeSubject = new Subject<bool>();
			_slotChangeSubject = new Subject<Slot>();
			_manifestEffectSubject = new Subject<List<HeatQualitativeConsequence.ManifestEffect>>();
			_currentExpChangeSubject = new Subject<int>();
		}

		/// <summary>
		/// Subscribes onNext to the quality stream filtered to one quality; the returned
		/// IDisposable must be kept and disposed to stop receiving values.
		/// </summary>
		public IDisposable ObserveQualityChange(Quality quality, Action<CharacterQPossession> onNext)
		{
			return WhenQualityLevelChange.Where(x => x.AssociatedQuality == quality).Subscribe(onNext);
		}

		/// <summary>
		/// Emits the action count passed to ActionTaken.
		/// </summary>
		public UniRx.IObservable<int> WhenActionTaken
		{
			get { return _actionTakenSubject.AsObservable(); }
		}

		public UniRx.IObservable<int> WhenCardTaken
		{
			get { return _cardTakenSubject.AsObservable(); }
		}

		public UniRx.IObservable<Slot> WhenEquipmentChange
		{
			get { return _slotChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<CharacterQPossession> WhenQualityLevelChange
		{
			get { return _qualityLevelChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<CharacterStatus> WhenStatusChange
		{
			get { return _statusChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<float> WhenFuelChange
		{
			get { return _fuelChangeSubject.AsObservable(); }
		}
		
		public UniRx.IObservable<float> WhenHullChange
		{
			get { return _hullChangeSubject.AsObservable(); }
		}
		
		public UniRx.IObservable<float> WhenCrewChange
		{
			get { return _crewChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<float> WhenHoldChange
		{
			get { return _holdChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<float> WhenSuppliesChange
		{
			get { return _suppliesChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<int> WhenHeatChange
		{
			get { return _heatChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<int> WhenCharacterHeatChange
		{
			get { return _characterHeatChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<int> WhenCurrentExpChange
		{
			get { return _currentExpChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<bool> WhenDockingChange
		{
			get { return _dockingChangeSubject.AsObservable(); }
		}

		public UniRx.IObservable<List<HeatQualitativeConsequence.ManifestEffect>> WhenManifestEffectsChange
		{
			get { return _manifestEffectSubject.AsObservable(); }
		}

		/// <summary>
		/// Only the count reaches subscribers; the character argument is not forwarded.
		/// </summary>
		public void ActionTaken(Character character, int numActions)
		{
			_actionTakenSubject.OnNext(numActions);
		}

		public void CardTaken(Character character, int numCards)
		{
			_cardTakenSubject.OnNext(numCards);
		}

		/// <summary>
		/// Subscribers get the possession object alone; ObserveQualityChange filters on its
		/// AssociatedQuality.
		/// </summary>
		public void QualityLevelChange(Character character, CharacterQPossession characterQPossession)
		{
			_qualityLevelChangeSubject.OnNext(characterQPossession);
		}

		/// <summary>
		/// Pushes the character's Status as read at the moment of the call.
		/// </summary>
		public void StatusChange(Character character)
		{
			_statusChangeSubject.OnNext(character.Status);
		}

		public void EquipmentChange(Slot slot)
		{
			_slotChangeSubject.OnNext(slot);
		}

		/// <summary>
		/// The value is forwarded unchanged; no scaling or range check is applied here.
		/// </summary>
		public void FuelChange(float percentageThroughFuel)
		{
			_fuelChangeSubject.OnNext(percentageThroughFuel);
		}

		/// <summary>
		/// Feeds WhenHeatChange, which is separate from the character heat stream fed by
		/// CharacterHeatChange.
		/// </summary>
		public void HeatChange(int heat)
		{
			_heatChangeSubject.OnNext(heat);
		}

		public void CharacterHeatChange(int heat)
		{
			_characterHeatChangeSubject.OnNext(heat);
		}

		public void SuppliesChange(float percentageThroughSupplies)
		{
			_suppliesChangeSubject.OnNext(percentageThroughSupplies);
		}

		public void DockingChange(bool isDocked)
		{
			_dockingChangeSubject.OnNext(isDocked);
		}

		/// <summary>
		/// The list is pushed by reference, so every subscriber receives the same instance and any
		/// later change to it is visible to all of them.
		/// </summary>
		public void ManifestEffectChange(List<HeatQualitativeConsequence.ManifestEffect> effects)
		{
			_manifestEffectSubject.OnNext(effects);
		}

		public void CurrentExpChange(int currentExp)
		{
			_currentExpChangeSubject.OnNext(currentExp);
		}
	}
}
