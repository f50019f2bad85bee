/*
 * Builds, and later tears down, a scrollable panel that lists the character's officers grouped by
 * category, and pauses the game while it is open. Toggle switches between Show and Hide based on
 * the _currentlyOpen flag. Show pauses the game and places a scroll panel through Director. It
 * then creates one category presenter for each officer quality from the provider and one
 * possession presenter for each officer in that category. Officers that can be used are wired to
 * open their storylet. Hide frees the Director slot, destroys the panel and unpauses only if
 * Director reports no panels left, so it depends on Show having created the panel and the list.
 */
using System;
using System.Collections.Generic;
using Priderel.Core.Provider;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Officers;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
	public class OfficersController : Controller, IOfficersController
	{
		private readonly IGameState _gameState;
		private readonly ICharacterService _characterService;
		private readonly IPresenterFactory<IScrollPanelPresenter> _scrollPanelFactory;
		private readonly IPresenterFactory<IOfficerCategoryPresenter> _officersCategoryFactory;
		private readonly IPresenterFactory<IOfficersPresenter> _officersPresenterFactory;
		private readonly IStoryletController _storyletController;
		private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
		private readonly IPresenterFactory<IOfficerPossessionPresenter> _officersPosFactory;
		private readonly IEquipmentService _equipmentService;
		/// <summary>
		/// Set by Show and cleared by Hide; Toggle reads it to pick which of the two to call.
		/// </summary>
		private bool _currentlyOpen;
		private IScrollPanelPresenter _scrollPanelPresenter;
		/// <summary>
		/// Filled by Show with every officer presenter it creates; Hide clears the list.
		/// </summary>
		private List<IOfficerPossessionPresenter> _officers;

		public OfficersController(
			IGameState gameState,
			ICharacterService characterService,
			IPresenterFactory<IScrollPanelPresenter> scrollPanelFactory,
			IPresenterFactory<IOfficerCategoryPresenter> officersCategoryFactory,
			IPresenterFactory<IOfficersPresenter> officersPresenterFactory,
			IStoryletController storyletController,
			IWellKnownQualityProvider wellKnownQualityProvider,
			IPresenterFactory<IOfficerPossessionPresenter> officersPosFactory,
			IEquipmentService equipmentService) {
			_gameState = gameState;
			_characterService = characterService;
			_scrollPanelFactory = scrollPanelFactory;
			_officersCategoryFactory = officersCategoryFactory;
			_officersPresenterFactory = officersPresenterFactory;
			_storyletController = storyletController;
			_wellKnownQualityProvider = wellKnownQualityProvider;
			_officersPosFactory = officersPosFactory;
			_equipmentService = equipmentService;
		}

		public void Toggle() {
			if (_currentlyOpen) {
				Hide();
			} 
			else {
				Show();
			}
		}

		public void Show() {
			// SetValueAndForceNotify notifies subscribers even when the game is already paused.
			_gameState.GamePaused.SetValueAndForceNotify(true);

			_currentlyOpen = true;
			SetUpScrollPanel();

			// The officers presenter sits in the scroll panel's content area, and every category
			// presenter is created inside its Container.
			IOfficersPresenter officersPresenter = _officersPresenterFactory.Create(_scrollPanelPresenter.GetContent());

			_officers = new List<IOfficerPossessionPresenter>();
			foreach (var category in _wellKnownQualityProvider.Officers())
			{
				IOfficerCategoryPresenter categoryPresenter = _officersCategoryFactory.Create(officersPresenter.Container);
				List<PossessionPresentation> officers = _characterService.GetPossessionsForSlot(category);
				// The category header shows the officer count, so a slot with three possessions
				// shows 3, and an empty slot shows 0 with no entries below it.
				categoryPresenter.Init(category.Name, officers.Count);

				foreach (var officerData in officers)
				{
					IOfficerPossessionPresenter officer = _officersPosFactory.Create(categoryPresenter.ContainerGrid);
					officer.Init(officerData);

					// Only officers whose status is not NotUsable get a click handler; the rest
					// are shown but do nothing when clicked.
					if (officerData.ItemUseStatus != ItemUseStatus.NotUsable)
					{
						officer.WhenClicked.Subscribe(x => { CloseAndOpenStorylet(officerData.UsableStoryId); });
					}

					_officers.Add(officer);
				}
			}
		}

		/// <summary>
		/// The storylet is opened before the panel closes, and Hide then unpauses only if no other
		/// Director panel remains.
		/// </summary>
		private void CloseAndOpenStorylet(int storyletId) {
			_storyletController.GoToIn(storyletId);
			Hide();
		}

		private void SetUpScrollPanel() {
			// Director picks the slot: the Key is the order used to register the panel, and the
			// Value is the transform the panel is created under.
			KeyValuePair<PanelOrder, RectTransform> correctPanel = Director.GetCorrectPanel();
			_scrollPanelPresenter = _scrollPanelFactory.Create(correctPanel.Value);

			_scrollPanelPresenter.Title = "Officers";

			_scrollPanelPresenter.OnCloseClick.Subscribe((x) => { Hide(); });

			Director.SetPanel(this._scrollPanelPresenter, correctPanel.Key);
		}

		private void Hide() {
			// The slot is released through the panel's own CurrentLocation before the panel is
			// destroyed.
			Director.ClearPanel(_scrollPanelPresenter.CurrentLocation);

			this._scrollPanelPresenter.Destroy();
			_officers.Clear();
			_currentlyOpen = false;
			// If another panel is still open, the game stays paused.
			if (Director.PanelsEmpty())
			{
				_gameState.GamePaused.SetValueAndForceNotify(false);
			}
		}
	}
}
