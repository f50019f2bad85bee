/*
 * Drives the storylet flow: counting storylets for a setting and area, beginning an event by id,
 * choosing branches or twists, reading result messages, and ending or backing out of events. Many
 * calls return Priderel Result or Result<T> wrappers rather than bare values. The Entered methods
 * mark which kind of event was entered, and the boolean queries report where the character stands
 * in the current event.
 */
using Priderel.Core;
using Priderel.Core.Result;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using System;
using System.Collections.Generic;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IStoryletService
	{
		int GetStoryletsAvailableCount(Setting setting, Area area);

		List<EventPreviewPresentation> GetAlwaysEvents();

		Result<EventPresentation> TryToBeginEvent(int eventId);

		Result<IEnumerable<IResultPresentation>> TryGoToBranch(int branchId);


		IEnumerable<IResultPresentation> GetMessages();

		EventPresentation Twist(int BranchId);

		EventPresentation GoToBranch(int BranchId);

		Area GetCurrentArea();

		Result<EventPresentation> CheckForMustEvent();

		Result<EventPresentation> ReturnForceSuccess(int storyletId);

		Result<EventPresentation> CheckAtEventEligibility();

		Result GoBackFromStorylet();

		void ProcessExoticEffects(string exoticEffect);

		/// <summary>
		/// Returns an Action rather than running it, so the caller decides when the game-end effect
		/// is invoked.
		/// </summary>
		Action ReturnGameEndEffect();

		bool CharacterIsAtRootEvent();

		bool AtEventLinksDirectly();

		bool AtEventHasTwists();

		void EndTwistResultEventAndGoToLinked();

		Event ReturnTwistLinkingEvent(int linkEventId);

		/// <summary>
		/// Bundles the result event and its messages into one KeyValuePair, with the event as the
		/// key and the messages as the value.
		/// </summary>
		Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>> GetResultEventAndMessages();

		Result<bool> EndEvent();

		void EnteredMustEvent();

		void EnteredResultEvent();

		void EnteredEvent();

		/// <summary>
		/// Takes three ids: the root event, the chosen branch and the twist branch.
		/// </summary>
		void ApplyFacetQEffects(int rootEventId, int branchId, int twistBranchId);

		Result<EventPresentation> ReturnLinkedEventPresentation();
	}
}
