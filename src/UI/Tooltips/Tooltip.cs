/*
 * Manages one shared tooltip presenter, created under the UI director's Tooltip layer, and wires
 * GameObjects to it. Each Bind overload puts an ObservableLongHoverTrigger on the target and
 * subscribes to it: a long hover shows the given content, and leaving hides the tooltip. Init
 * makes the tooltip object visible and has it hidden again when the game returns to the title
 * screen.
 */
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Assets.Code.Unity.Extensions.RX;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Tooltips
{
	public class Tooltip : ITooltip
	{
		private readonly IUIDirector _uiDirector;

		private readonly TooltipFactory _tooltipFactory;

		private readonly IGameState _gameState;

		private ITooltipPresenter _tooltip;

		/// <summary>
		/// Collects every subscription made by the Bind overloads.
		/// </summary>
		private IList<IDisposable> _disposables;

		public Tooltip(IUIDirector uiDirector, TooltipFactory tooltipFactory, IGameState gameState)
		{
			_disposables = new List<IDisposable>();
			_uiDirector = uiDirector;
			_tooltipFactory = tooltipFactory;
			_gameState = gameState;
			// The presenter is created at construction, so the private Show and Hide helpers never
			// see a null presenter.
			_tooltip = _tooltipFactory.Create(_uiDirector.Tooltip);
		}

		public void Init()
		{
			_tooltip.ShowTooltipUIObject();
			_gameState.ReturningToTitleScreen.BindSingleTrigger(delegate
			{
				HideTooltipObject();
			});
		}

		private void HideTooltipObject()
		{
			_tooltip.HideTooltipUIObject();
		}

		private void Show(Sprite image, string title, string body)
		{
			_tooltip.Show(image, title, body);
		}

		private void Show(string title, string body)
		{
			_tooltip.Show(title, body);
		}

		private void Show(string title, Func<string> getContent)
		{
			_tooltip.Show(title, getContent);
		}

		private void Hide()
		{
			_tooltip.Hide();
		}

		public void Bind(GameObject gameObject, Sprite image, string title, string body)
		{
			// Always adds a new trigger component, so binding the same object twice this way
			// leaves two triggers, each firing its own show and hide.
			ObservableLongHoverTrigger trigger = gameObject.AddComponent<ObservableLongHoverTrigger>();
			_disposables.Add(trigger.OnLongHoverEnterAsObservable().Subscribe(delegate
			{
				Show(image, title, body);
			}));
			_disposables.Add(trigger.OnLongHoverExitAsObservable().Subscribe(delegate
			{
				Hide();
			}));
		}

		public void Bind(GameObject gameObject, string title, Func<string> getContent)
		{
			ObservableLongHoverTrigger trigger = gameObject.AddComponent<ObservableLongHoverTrigger>();
			_disposables.Add(trigger.OnLongHoverEnterAsObservable().Subscribe(delegate
			{
				// The body is passed as a function, leaving it to the presenter to decide when to
				// read it.
				Show(title, getContent);
			}));
			_disposables.Add(trigger.OnLongHoverExitAsObservable().Subscribe(delegate
			{
				Hide();
			}));
		}

		public void Bind(GameObject gameObject, string title, string body)
		{
			// Reuses a trigger already on the object, so this overload can be called repeatedly
			// without stacking components; each call still adds new subscriptions.
			ObservableLongHoverTrigger existingTrigger = gameObject.GetComponent<ObservableLongHoverTrigger>();
			ObservableLongHoverTrigger trigger = null;
			if (existingTrigger != null)
			{
				trigger = existingTrigger;
			}
			else
			{
				trigger = gameObject.AddComponent<ObservableLongHoverTrigger>();
			}
			_disposables.Add(trigger.OnLongHoverEnterAsObservable().Subscribe(delegate
			{
				Show(title, body);
			}));
			_disposables.Add(trigger.OnLongHoverExitAsObservable().Subscribe(delegate
			{
				Hide();
			}));
			// Hides on the trigger's destruction, so a tooltip shown for an object that is removed
			// while hovered does not stay on screen.
			_disposables.Add(trigger.OnDestroyAsObservable().Subscribe(delegate
			{
				Hide();
			}));
		}

		public void Bind(GameObject gameObject, string title)
		{
			// Title-only tooltip: the body is an empty string.
			Bind(gameObject, title, string.Empty);
		}
	}
}
