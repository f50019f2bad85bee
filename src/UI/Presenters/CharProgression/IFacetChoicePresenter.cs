/*
 * Facet choice view set up from a parent branch and a result event. It exposes a branches
 * container and a close-click stream, and FadeAndDestroy takes a callback; Unit is aliased to
 * UniRx.Unit.
 */
using System;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using Unit = UniRx.Unit;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
	public interface IFacetChoicePresenter : IPresenter
	{
		void Initialize(BranchPresentation parentBranch, EventPresentation resultEvent);

		UniRx.IObservable<Unit> OnCloseClick { get; }

		RectTransform BranchesContainer { get; }

		void FadeAndDestroy(Action callback);
	}
}
