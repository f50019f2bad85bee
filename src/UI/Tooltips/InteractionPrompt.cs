/*
 * Owns one interaction prompt presenter, created under the UI director's Interaction layer, and
 * forwards show and hide calls to it. The constructor runs Init, which creates the presenter the
 * first time; a later Init call reuses it and makes its UI object visible again.
 */
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;

namespace Galdelio.Assets.Code.Galdelio.UI.Tooltips
{
	public class InteractionPrompt : IInteractionPrompt
	{
		private readonly IUIDirector _uiDirector;

		private readonly InteractionPromptFactory _interactionFactory;

		private readonly IGameState _gameState;

		private IInteractionPromptPresenter _interaction;

		public InteractionPrompt(IUIDirector uiDirector, InteractionPromptFactory interactionFactory, IGameState gameState)
		{
			_uiDirector = uiDirector;
			_interactionFactory = interactionFactory;
			_gameState = gameState;
			Init();
		}

		public void Init()
		{
			if (_interaction != null)
			{
				ShowInteractionPromptUIObject();
			}
			else
			{
				_interaction = _interactionFactory.Create(_uiDirector.Interaction);
			}
			// Every Init call binds a handler through BindSingleTrigger, so that returning to the
			// title screen hides the prompt object.
			_gameState.ReturningToTitleScreen.BindSingleTrigger(delegate
			{
				HideInteractionPromptUIObject();
			});
		}

		public void Show(string content)
		{
			_interaction.Show(content);
		}

		public void Hide()
		{
			_interaction.Hide();
		}

		public void HideInteractionPromptUIObject()
		{
			_interaction.HideInteractionUIObject();
		}

		public void ShowInteractionPromptUIObject()
		{
			_interaction.ShowInteractionUIObject();
		}
	}
}
