/*
 * Drives the storylet UI: a notifier presenter, clearing or swapping panel content, initialising,
 * checking for a starting event, listing available storylets, entering one by id or as a discovery
 * must-event, ending storylets, and refreshing the notifier number.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IStoryletController : IController
	{
		INotifierPresenter StoryletNotification {get; }

		void ClearPanel(bool keepSecondary);

		/// <summary>
		/// contentGeneration is an Action that builds the new content; instant and keepSecondary
		/// come with it.
		/// </summary>
		void SwitchContent(Action contentGeneration, bool instant, bool keepSecondary);

		void InitController();

		void CheckForStartingEvent();

		void AvailableStorylets();

		void GoToIn(int storyletId);

		void DisposePresenter();

		void InStorylets();

		void EndStorylets();

		void StoryletCheck();

		void GoToDiscoveryMustEvent(int storyletId);

		void UpdateStoryletNotifierNumber();
	}
}
