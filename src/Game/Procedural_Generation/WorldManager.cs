/*
 * Keeps the current character's generated world in step with where the player is. At start it
 * generates each region whose data is marked available, lays out the saved (or current) segment,
 * and starts that ring's music by interrupting. It then subscribes to the tick stream so that on
 * each tick it works out which region and segment the player occupies. When the player leaves the
 * current region's bounds, it unloads the loaded segments of the old region and switches to the
 * nearest region. On each tick it also unloads segments outside the layout distance and lays out
 * new ones inside it; on a segment or region change it records the new position and queues music
 * and ambience.
 */
using System;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Helpers;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation
{
	public class WorldManager : IWorldManager
	{
		public float MoveTime = 3.0f;
		
		private readonly ICharacterService _characterService;
		private readonly IWorldDataRepository _worldDataRepository;
		private readonly IGameState _gameState;
		private readonly IMusicService _musicService;
		private readonly ISFXService _sfxService;
		private readonly ILocomotiveService _player;
		private readonly IWorldGenerator _worldGenerator;
		private readonly ITime _time;
		private readonly IConfiguration _configuration;

		/// <summary>
		/// Re-entrancy guard for CheckSegmentsLoaded: while it is true, a nested call returns at
		/// once instead of loading or unloading a second time.
		/// </summary>
		private bool _changingSegments;
		private IDisposable _timeDisposable;
		
		/// <summary>
		/// Read through the current character on every access, so a different current character is
		/// picked up without rebinding anything.
		/// </summary>
		private GeneratedWorld _generatedWorld
		{
			get { return _characterService.CurrentCharacter.GeneratedWorld; }
		}

		public WorldManager(ICharacterService characterService, IWorldDataRepository worldDataRepository, IGameState gameState, IMusicService musicService,
			ISFXService sfxService, ILocomotiveService locoService, IWorldGenerator worldGenerator, ITime time, IConfiguration configuration)
		{
			_characterService = characterService;
			_worldDataRepository = worldDataRepository;
			_gameState = gameState;
			_musicService = musicService;
			_sfxService = sfxService;
			_player = locoService;
			_worldGenerator = worldGenerator;
			_time = time;
			_configuration = configuration;
			_changingSegments = false;
		}

		/// <summary>
		/// Requires a current character. When a CurrentRegionId is stored, play resumes at the
		/// saved segment position in that region; otherwise the world's current segment is used.
		/// </summary>
		public void Initialise()
		{
			foreach (var region in _characterService.CurrentCharacter.GeneratedWorld.Regions)
			{
				var regionData = _worldDataRepository.GetRegion(region);

				if (regionData.Available)
				{
					_worldGenerator.GenerateRegion(region);
				}
			}

			if (!string.IsNullOrEmpty(_characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId))
			{
				LoadScenesForRegionSegment(_generatedWorld.GetCharactersSavedSegment(_characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId,
					_characterService.CurrentCharacter.GeneratedWorld.CurrentSegmentPosition));
			}
			else
			{
				LoadScenesForRegionSegment(_generatedWorld.GetCurrentSegment());
			}

			// Buffer(1) wraps each tick in a one-element list, so UpdatePlayerLocation runs once
			// per tick; the handle is kept so the updates can be stopped later.
			_timeDisposable = _time.WhenTicks.Buffer(1).Subscribe(x => UpdatePlayerLocation());

			// Ends the per-tick location updates when the game returns to the title screen.
			_gameState.ReturningToTitleScreen.BindSingleTrigger(() => { _timeDisposable.Dispose();});
		}

		private void WarpPlayerToRegion(Vector2 pos)
		{
			_player.PlayerTransform.position = pos;
		}

		/// <summary>
		/// Does nothing in play-test mode or while there is no player transform.
		/// </summary>
		private void UpdatePlayerLocation()
		{
			if (_gameState.PlayTestMode)
			{
				return;
			}

			if (_player.PlayerTransform == null)
			{
				return;
			}

			var startingCurrentRegion = _worldDataRepository.GetRegion(_generatedWorld.GetCurrentRegion());
			var currentRegion = startingCurrentRegion;

			// SpawnDistance is passed as the margin for deciding whether the player is still
			// within the current region.
			if (!RegionLocationHelper.IsWithinRegion(_player.PlayerTransform.position, currentRegion, _configuration.SpawnDistance))
			{
				currentRegion = RegionLocationHelper.FindNearestRegion(_player.PlayerTransform.position, _worldDataRepository.GetAllRegions());
				// Loaded segments are known by position alone, so those of the region being left
				// are unloaded while it is still the current one.
				if (currentRegion != startingCurrentRegion)
				{
					// Iterating a copy keeps the loop valid even if UnloadSegment removes entries
					// from LoadedSegments.
					foreach (var segmentPos in _worldGenerator.LoadedSegments.ToList())
					{
						_worldGenerator.UnloadSegment(_generatedWorld.GetCurrentRegion().Segments[segmentPos]);
					}
				}
				// Stored before the segment lookup below, so the position computed from
				// currentRegion is read from the region now recorded in the world.
				_generatedWorld.CurrentRegionId = currentRegion.Id;
			}

			var newSegmentPosition = RegionLocationHelper.GetOccupiedSegment(_player.PlayerTransform.position, currentRegion);
			var newSegment = _generatedWorld.GetCurrentRegion().Segments[newSegmentPosition];

			CheckSegmentsLoaded(_player.PlayerTransform, currentRegion);

			// A region change forces a segment change even if the new segment has the same
			// position as the old one.
			if (_generatedWorld.GetCurrentSegment().Position != newSegmentPosition || currentRegion != startingCurrentRegion)
			{
				ChangingSegment(newSegment);
			}
		}

		/// <summary>
		/// Compares the segment positions wanted within LayoutDistance of the player against the
		/// positions already loaded. Loaded {A,B} and wanted {B,C} unloads A, lays out C and leaves
		/// B alone.
		/// </summary>
		private void CheckSegmentsLoaded(Transform player, RegionData regionData)
		{
			if (_changingSegments)
			{
				return;
			}

			_changingSegments = true;

			Region currentRegion = _generatedWorld.GetCurrentRegion();

			var segmentsThatShouldBeLoaded = RegionLocationHelper.GetOccupiedSegments(player.position, regionData, _configuration.LayoutDistance).ToList();
			// Both lists are built before any load or unload, so changes to LoadedSegments during
			// the loops do not alter what is processed.
			var unnecessarySegments = _worldGenerator.LoadedSegments.Except(segmentsThatShouldBeLoaded).ToList();
			var segmentsToBeLoaded = segmentsThatShouldBeLoaded.Except(_worldGenerator.LoadedSegments).ToList();

			foreach (var segmentPos in unnecessarySegments)
			{
				_worldGenerator.UnloadSegment(currentRegion.Segments[segmentPos]);
			}

			foreach (var segment in segmentsToBeLoaded)
			{
				_worldGenerator.LayoutSegment(currentRegion.Segments[segment]);
			}

			_changingSegments = false;
		}

		/// <summary>
		/// Music is queued rather than interrupted, so moving between segments does not cut off the
		/// current track.
		/// </summary>
		private void ChangingSegment(Segment newSegment)
		{
			_generatedWorld.UpdateCharacterPosition(newSegment);
			PlayMusicAndAtmos(false);
		}

		/// <summary>
		/// Used only at initialisation; the music interrupts whatever is playing.
		/// </summary>
		private void LoadScenesForRegionSegment(Segment segment)
		{
			_worldGenerator.LayoutSegment(segment);
			PlayMusicAndAtmos(interrupt: true);
		}

		private void PlayMusicAndAtmos(bool interrupt)
		{
			// Music and ambience are both taken from the ring data of the current segment.
			var ringData = _worldDataRepository.GetRing(_generatedWorld.GetCurrentSegment());

			if (interrupt)
			{
				_musicService.PlayInterrupt(ringData.Music);
			}
			else
			{
				_musicService.QueueMusic(ringData.Music);
			}

			_sfxService.SetAtmosphere(ringData.Ambience);
		}
	}
}
