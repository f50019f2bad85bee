/*
 * Connects the presentation layer to the story model for the current character. It lists available
 * root events, starts events, follows branches, and ends or abandons storylets. Each step's
 * results are wrapped in presentation objects or Result failures. Core results hand their messages
 * to _fetch through ConferAndApplyCommandsAndMessages; they stay there until GetMessages or
 * TryGoToBranch flushes them through _storyFormatter. Every method reads
 * _characterService.CurrentCharacter afresh, and the branch and result methods depend on its
 * AtEvent being set.
 */
using System;
using System.Linq;
using Priderel.Core;

using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Galdelio.Interfaces.Services;
using Galdelio.Game.Data;
using Priderel.Core.DataInterfaces;
using Galdelio.Assets.Code.Priderel.Core.Interfaces;
using System.Collections.Generic;
using Priderel.Core.Result;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.Enums;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
  public class StoryletService : IStoryletService
  {
    private readonly IEventRepository _eventRepository;
    private readonly ICharacterService _characterService;
    /// <summary>
    /// Message queue shared by all methods: core results add to it, and the Get/TryGo methods flush
    /// it as presentations.
    /// </summary>
    private readonly IMessageDisplayFetch _fetch;
    private readonly IExoticEffectService _exoticEffectService;
    private readonly IStoryFormatter _storyFormatter;
    private readonly IGameState _gameState;

    public StoryletService(IEventRepository eventRepository, ICharacterService characterService, IMessageDisplayFetch fetch, IExoticEffectService exoticEffectService, IStoryFormatter storyFormatter, IGameState gameState)
    {
      _characterService = characterService;
      _fetch = fetch;
      _exoticEffectService = exoticEffectService;
      _eventRepository = eventRepository;
      _storyFormatter = storyFormatter;
      _gameState = gameState;
    }

    /// <summary>
    /// Counts always-root events filtered by setting and area, whereas GetAlwaysEvents uses the
    /// unfiltered overload, so the two can disagree.
    /// </summary>
    public int GetStoryletsAvailableCount(Setting setting, Area area)
    {
      return _eventRepository
      .GetAlwaysRootEventsForCharacter(_characterService.CurrentCharacter, setting, area).Count;
    }

    public void ProcessExoticEffects(string exoticEffect)
    {
      _exoticEffectService.ProcessExoticEffectsString(exoticEffect);
    }

    public Action ReturnGameEndEffect()
    {
      return _exoticEffectService.ReturnGameEndEffect();
    }

    public List<EventPreviewPresentation> GetAlwaysEvents()
    {
      // Sorted by highest ChallengeLevel first, ties broken by higher Id: (level 3, id 5), (level
      // 3, id 9), (level 1, id 20) come out as 9, 5, 20.
      var presentations = _eventRepository
        .GetAlwaysRootEventsForCharacter(_characterService.CurrentCharacter)
          .OrderByDescending(c => c.ChallengeLevel)
          .ThenByDescending(c => c.Id);

      return presentations
      .Select(x => new EventPreviewPresentation(x, _characterService.CurrentCharacter, _storyFormatter))
      .ToList();
    }

    public Result<EventPresentation> TryToBeginEvent(int eventId)
    {
      // The event is looked up before any character checks, so the lookup happens even when the
      // attempt then fails.
      var selectedEvent = _eventRepository.Get(eventId);

      // Eligibility via OpenFor is checked when the character is at no event or at one without
      // LinkToEvent; when AtEvent links onward, the check is skipped and TryBeginStorylet decides
      // alone.
      if (_characterService.CurrentCharacter.AtEvent == null)
      {
        if (!selectedEvent.OpenFor(_characterService.CurrentCharacter))
        {
          return Result<EventPresentation>.Failure("Character no Longer eligible for event");
        }
      }
      else if (_characterService.CurrentCharacter.AtEvent.LinkToEvent == null)
      {
        if (!selectedEvent.OpenFor(_characterService.CurrentCharacter))
        {
          return Result<EventPresentation>.Failure("Character no Longer eligible for event");
        }
      }
      // The character's stored BranchAttempts are passed back into TryBeginStorylet along with the
      // event.
      var characterResult = _characterService.CurrentCharacter.TryBeginStorylet(selectedEvent, _characterService.CurrentCharacter.BranchAttempts);

      if (!characterResult.Success)
      {
        return Result<EventPresentation>.Failure("Result was a failure");
      }

      // Messages are queued but not flushed here; a later GetMessages or TryGoToBranch returns
      // them.
      ConferAndApplyCommandsAndMessages(characterResult);

      // Presents whatever AtEvent holds after TryBeginStorylet, not selectedEvent directly.
      return new Result<EventPresentation>() { Content = new EventPresentation(_characterService.CurrentCharacter.AtEvent, _characterService.CurrentCharacter, _storyFormatter, true) };
    }

    /// <summary>
    /// Follows a child branch of AtEvent and returns the queued challenge messages, as opposed to
    /// the general messages that GetMessages drains.
    /// </summary>
    public Result<IEnumerable<IResultPresentation>> TryGoToBranch(int branchId)
    {
      var character = _characterService.CurrentCharacter;
      var newBranch = GetChildBranchFromAtEvent(branchId);

      var result = character.CanFollowBranch(newBranch);

      if (!result.Success)
      {
        return Result<IEnumerable<IResultPresentation>>.Failure("You were not able to follow the branch");
      }

      var coreResult = newBranch.Follow(character, null);

      ConferAndApplyCommandsAndMessages(coreResult);

      // A compromised success returns the same flushed messages, only with IsCompromisedSuccess
      // set so the caller can tell it apart.
      if (coreResult.CompromisedSuccess)
      {
        var newResult = new Result<IEnumerable<IResultPresentation>>() { Content = _fetch.FlushChallengeMessagesAsPresentations(_storyFormatter) };
        newResult.IsCompromisedSuccess = true;
        return newResult;
      }

      return new Result<IEnumerable<IResultPresentation>>() { Content = _fetch.FlushChallengeMessagesAsPresentations(_storyFormatter) };
    }

    /// <summary>
    /// Follows a branch of the current event and presents the event it leads to; null when the
    /// branch cannot be followed.
    /// </summary>
    public EventPresentation GoToBranch(int BranchId)
    {
      var character = _characterService.CurrentCharacter;
      var branch = GetChildBranchFromAtEvent(BranchId);
      if (!character.CanFollowBranch(branch).Success)
      {
        return null;
      }
      ConferAndApplyCommandsAndMessages(branch.Follow(character, null));
      return new EventPresentation(character.AtEvent, character, _storyFormatter, true);
    }

    /// <summary>
    /// A twist is a branch of the current result event, followed the same way.
    /// </summary>
    public EventPresentation Twist(int BranchId)
    {
      return GoToBranch(BranchId);
    }

    /// <summary>
    /// Bestows the quality effects of both outcomes of a facet, passed then failed, on the current
    /// character. Passed is the chosen branch's default event; failed is the default event of the
    /// twist branch beneath it.
    /// </summary>
    public void ApplyFacetQEffects(int rootEventId, int branchId, int twistBranchId)
    {
      var passed = GetFacetResultEvents(rootEventId, branchId, twistBranchId, false);
      var failed = GetFacetResultEvents(rootEventId, branchId, twistBranchId, true);

      passed.BestowQualityEffects(_characterService.CurrentCharacter);
      failed.BestowQualityEffects(_characterService.CurrentCharacter);
    }

    /// <summary>
    /// Throws ArgumentException when AtEvent is null or has no child branches; an id that matches
    /// none of the branches yields null.
    /// </summary>
    private Branch GetChildBranchFromAtEvent(int branchId)
    {
      if (_characterService.CurrentCharacter.AtEvent == null)
      {
        throw new ArgumentException("Tried to go to a Branch on an AtEvent that is NULL. BranchId: " + branchId);
      }
      if (!_characterService.CurrentCharacter.AtEvent.ChildBranches.Any())
      {
        throw new ArgumentException("Tried to go to a Branch on an AtEvent that has no Child Branches. AtEventId: " + _characterService.CurrentCharacter.AtEvent.Id + " BranchId: " + branchId);
      }

      return _characterService.CurrentCharacter.AtEvent.ChildBranches.FirstOrDefault(x => x.Id == branchId);
    }

    /// <summary>
    /// With twist false the path is root event, then branchId, then its DefaultEvent. With twist
    /// true it continues from that event through child branch twistBranchId to that branch's
    /// DefaultEvent.
    /// </summary>
    private Event GetFacetResultEvents(int rootEventId, int branchId, int twistBranchId, bool twist)
    {
      var rootEvent = _eventRepository.Get(rootEventId);
      var branch = rootEvent.ChildBranches.FirstOrDefault(x => x.Id == branchId);

      if (twist)
      {
        var challengeEvent = branch.DefaultEvent;
        return challengeEvent.ChildBranches.FirstOrDefault(x => x.Id == twistBranchId).DefaultEvent;
      }
      else
      {
        return branch.DefaultEvent;
      }
    }

    /// <summary>
    /// Refuses in this order: no event, event marked not CanGoBack, Must urgency. Only past all
    /// three is AbandonStorylet called.
    /// </summary>
    public Result GoBackFromStorylet()
    {
      var character = _characterService.CurrentCharacter;

      if (character.AtEvent == null)
      {
        return Result.Failure("You are not at an event");
      }

      if (!character.AtEvent.CanGoBack)
      {
        return Result.Failure("You can not go back from this event");
      }

      if (character.AtEvent.Urgency == Urgency.Must)
      {
        return Result.Failure("You can not go back from must events");
      }

      character.AbandonStorylet();

      return Result.Success();
    }

    public bool CharacterIsAtRootEvent()
    {
      if (_characterService.CurrentCharacter.AtEvent == null)
      {
        return false;
      }

      return _characterService.CurrentCharacter.AtEvent.IsRootEvent;
    }

    /// <summary>
    /// Pairs a presentation of AtEvent (built with false, unlike the true used elsewhere) with the
    /// messages drained through GetMessages.
    /// </summary>
    public Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>> GetResultEventAndMessages()
    {
      var character = _characterService.CurrentCharacter;
      var atEvent = character.AtEvent;

      if (atEvent == null)
      {
        return Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>>.Failure("You aren't at an event! Something went wrong.");
      }

      return new Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>>()
      {
        Content = new KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>(
          new EventPresentation(atEvent, character, _storyFormatter, false),
          GetMessages()
          )
      };

    }

    public Result<bool> EndEvent()
    {
      var character = _characterService.CurrentCharacter;
      var atEvent = character.AtEvent;

      if (atEvent == null)
      {
        return Result<bool>.Failure("Looks like a branchless event - we shouldn't have these in Galdelio.");
      }

      // Read before FinishStorylet so the answer describes the event being finished, not whatever
      // AtEvent holds afterwards.
      var isLinked = atEvent.LinkToEvent != null;

      character.FinishStorylet();

      return new Result<bool>()
      {
        Content = isLinked
      };
    }

    /// <summary>
    /// Finishes the storylet without the null check or link test that EndEvent performs.
    /// </summary>
    public void EndTwistResultEventAndGoToLinked()
    {
      var character = _characterService.CurrentCharacter;
      character.FinishStorylet();
    }

    public IEnumerable<IResultPresentation> GetMessages()
    {
      return _fetch.FlushMessagesAsPresentations(_storyFormatter);
    }

    public void ClearMessages()
    {
      _fetch.ClearMessages();
    }

    /// <summary>
    /// A null result is ignored. Only the result's messages are copied into _fetch, one by one in
    /// their given order.
    /// </summary>
    public void ConferAndApplyCommandsAndMessages(CoreResultInfo resultInfo)
    {
      if (resultInfo == null)
      {
        return;
      }

      foreach (var message in resultInfo.GetMessages())
      {
        _fetch.AddMessage(message);
      }
    }

    /// <summary>
    /// Twists are child branches on a non-root event; AtEvent must be non-null here.
    /// </summary>
    public bool AtEventHasTwists()
    {
      return _characterService.CurrentCharacter.AtEvent.ChildBranches.Any() && !_characterService.CurrentCharacter.AtEvent.IsRootEvent;
    }

    public Event ReturnTwistLinkingEvent(int linkEventId)
    {
      return _eventRepository.Get(linkEventId);
    }

    public bool AtEventLinksDirectly()
    {
      return _characterService.CurrentCharacter.AtEvent.LinksDirectly();
    }

    /// <summary>
    /// All three Entered methods save the character only while docked, passing whether the dock is
    /// major.
    /// </summary>
    public void EnteredMustEvent()
    {
      if (_gameState.IsDocked)
      {
        _characterService.Save(_gameState.IsMajorDock);
      }
    }
    public void EnteredResultEvent()
    {
      if (_gameState.IsDocked)
      {
        _characterService.Save(_gameState.IsMajorDock);
      }
    }
    public void EnteredEvent()
    {
      if (_gameState.IsDocked)
      {
        _characterService.Save(_gameState.IsMajorDock);
      }
    }

    public void HandleExoticEffect(string exoticEffect)
    {

    }

    public Area GetCurrentArea()
    {
      return _characterService.CurrentCharacter.CurrentArea;
    }

    /// <summary>
    /// Re-runs OpenFor on the current event, so an event the character entered can be reported as
    /// no longer open.
    /// </summary>
    public Result<EventPresentation> CheckAtEventEligibility()
    {
      if (_characterService.CurrentCharacter.AtEvent == null)
      {
        return Result<EventPresentation>.Failure("Character is not at an event");
      }

      if (!_characterService.CurrentCharacter.AtEvent.OpenFor(_characterService.CurrentCharacter))
      {
        return Result<EventPresentation>.Failure("Event is no longer Open for the Character");
      }

      return new Result<EventPresentation>() { Content = new EventPresentation(_characterService.CurrentCharacter.AtEvent, _characterService.CurrentCharacter, _storyFormatter, true) };
    }

    /// <summary>
    /// Presents AtEvent with no OpenFor check, unlike CheckAtEventEligibility.
    /// </summary>
    public Result<EventPresentation> ReturnLinkedEventPresentation()
    {
      if (_characterService.CurrentCharacter.AtEvent == null)
      {
        return Result<EventPresentation>.Failure("Character is not at an event");
      }

      return new Result<EventPresentation>() { Content = new EventPresentation(_characterService.CurrentCharacter.AtEvent, _characterService.CurrentCharacter, _storyFormatter, true) };
    }

    public Result<EventPresentation> CheckForMustEvent()
    {
      // Blocks when the character is at a non-root event or at a root event of Must urgency; a
      // non-Must root event or no event lets the search run.
      if (_characterService.CurrentCharacter.AtEvent != null)
      {
        if (!_characterService.CurrentCharacter.AtEvent.IsRootEvent || _characterService.CurrentCharacter.AtEvent.Urgency == Urgency.Must)
        {
          return Result<EventPresentation>.Failure("Character is at an event");
        }
      }

      var mustRootEvents = _eventRepository.GetMustRootEventsForCharacter(_characterService.CurrentCharacter);

      if (!mustRootEvents.Any())
      {
        return Result<EventPresentation>.Failure("No must event was found");
      }

      // Uses the same ordering as GetAlwaysEvents, so the highest challenge level wins and then
      // the highest Id.
      var mustRootEvent = mustRootEvents
          .OrderByDescending(c => c.ChallengeLevel)
          .ThenByDescending(c => c.Id)
          .FirstOrDefault();

      return new Result<EventPresentation>
      {
        Content = new EventPresentation(
          mustRootEvent,
          _characterService.CurrentCharacter,
          _storyFormatter,
          true)
      };
    }

    /// <summary>
    /// Builds a presentation for any event by id without eligibility checks or any change to the
    /// character.
    /// </summary>
    public Result<EventPresentation> ReturnForceSuccess(int storyletId)
    {
      var storylet = _eventRepository.Get(storyletId);

      return new Result<EventPresentation>
      {
        Content = new EventPresentation(
          storylet,
          _characterService.CurrentCharacter,
          _storyFormatter,
          true)
      };
    }
  }

}
