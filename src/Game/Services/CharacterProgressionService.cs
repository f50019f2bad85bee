/*
 * Tracks the character's level from two experience qualities. Initialisation subscribes to changes
 * of both Experience and ExplorationExperience and caches the current and next level entries from
 * the level table. The entries are matched by the character's Level quality. On each experience
 * change it sums the two qualities; when the sum reaches the next level's TotalExpRequired it
 * raises the Level quality, jumping ahead when far past it. It then publishes the sum through
 * CurrentExpChange. The query methods read the cached entries, so they depend on initialisation
 * having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Player;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public class CharacterProgressionService : ICharacterProgressionService
	{
		private readonly ILocomotiveService _locomotiveService;
		private readonly ICharacterService _characterService;
		private readonly ILevelProgression _levelProgression;
		private readonly ICharacterObservable _characterObservable;
		private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
		private readonly ILogger _logger;
		
		/// <summary>
		/// Holds the two quality subscriptions made in InitCharacterProgressionService.
		/// </summary>
		private List<IDisposable> _disposables = new List<IDisposable>();
		/// <summary>
		/// Placeholder instances until SetProgressionLevels runs. After that either can become null
		/// when no table entry has the needed Stature.
		/// </summary>
		private LevelProperties _currentLevel = new LevelProperties();
		private LevelProperties _nextLevel = new LevelProperties();

		public CharacterProgressionService(ILocomotiveService locomotiveService, ICharacterService characterService, ILevelProgression levelProgression, 
			ICharacterObservable characterObservable, IWellKnownQualityProvider wellKnownQualityProvider, ILogger logger)
		{
			_locomotiveService = locomotiveService;
			_characterService = characterService;
			_levelProgression = levelProgression;
			_characterObservable = characterObservable;
			_wellKnownQualityProvider = wellKnownQualityProvider;
			_logger = logger;
		}

		public void InitCharacterProgressionService()
		{
			_disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Experience(), x => ExpChanged()));

			_disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.ExplorationExperience(), x => ExpChanged()));

			SetProgressionLevels();
		}

		private void SetProgressionLevels()
		{
			// Both entries are found by Stature: the current level matches the effective Level
			// quality, and the next level matches that value plus one.
			_currentLevel = _levelProgression.LevelProgression.FirstOrDefault(x => x.Stature == _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()));
			_nextLevel = _levelProgression.LevelProgression.FirstOrDefault(x => x.Stature == _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()) + 1);
		}

		private void LevelChange()
		{
			var newLevel = _nextLevel;

			// Sets Level to _nextLevel.Stature itself rather than adding one, so a replaced
			// _nextLevel can jump several levels at once.
			_characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Level(), newLevel.Stature);

			//Used to play Level Up animation on Locomotive
			_locomotiveService.PlayerActor.PlayLevelUpAnimation();


			SetProgressionLevels();
		}

		public void AwardPlayerExp(int experience, bool isExplorationExperience)
		{
			_characterService.CurrentCharacter.AcquireQuality(isExplorationExperience ? _wellKnownQualityProvider.ExplorationExperience() : _wellKnownQualityProvider.Experience(), experience);
		}

		public int ReturnExpForRegion()
		{
			return _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion().Experience;
		}

		public void ExpChanged()
		{
			var curExp = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Experience()) +
											_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.ExplorationExperience());

			// When there is no next level the guard below fails, so no level-up happens.
			var nextLevelExp = _nextLevel != null ? _nextLevel.TotalExpRequired : 0;

			if (_nextLevel != null && curExp >= nextLevelExp)
			{
				//Handles overlevelling with negative modifier
				if (curExp > nextLevelExp + _nextLevel.ExpRequired)
				{
					_nextLevel = GetLevelGivenExp(curExp);
				}

				LevelChange();
			}

			// Published on every experience change, whether or not the level changed.
			_characterObservable.CurrentExpChange(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Experience()) + _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.ExplorationExperience()));
		}

		public LevelProperties GetLevelGivenExp(int currExp)
		{
			// Returns the last entry, in table order, whose TotalExpRequired is at most currExp,
			// or null when none qualifies.
			var possibleLevels = _levelProgression.LevelProgression.Where(x => x.TotalExpRequired <= currExp);
			var level = possibleLevels.LastOrDefault();

			return level;
		}

		public int CurrentExperience()
		{
			return _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Experience()) + _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.ExplorationExperience());
		}

		/// <summary>
		/// Gives the per-level ExpRequired amount rather than the cumulative total, and 0 with a
		/// warning when no next level exists.
		/// </summary>
		public int ExpRequiredForNextLevel()
		{
			if (_nextLevel != null)
			{
				return _nextLevel.ExpRequired;
			}
			
			_logger.LogWarning("Couldn't find characters next level!");
			return 0;
		}

		/// <summary>
		/// Experience earned since the start of the current level: a total of 130 against a
		/// current-level threshold of 100 gives 30. This requires _currentLevel to be set.
		/// </summary>
		public int ProgressThroughCurrLevel()
		{
			var currExp = CurrentExperience();
			var requiredExp = _currentLevel.TotalExpRequired;

			return currExp - requiredExp;
		}

		/// <summary>
		/// Disposes both quality subscriptions and starts a fresh list, so a later initialisation
		/// does not dispose them a second time.
		/// </summary>
		private void DisposeOfObserables()
		{
			foreach (var disposable in _disposables)
			{
				disposable.Dispose();
			}

			_disposables = new List<IDisposable>();
		}
	}
}
