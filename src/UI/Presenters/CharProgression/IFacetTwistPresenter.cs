/*
 * Twist option set up from a BranchPresentation, with containers for highway effects and
 * requirements, and a ChooseFacet click stream.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using Unit = UniRx.Unit;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
	public interface IFacetTwistPresenter : IPresenter
	{
		void Initialize(BranchPresentation item);

		UniRx.IObservable<Unit> ChooseFacet { get; }

		RectTransform HighwayEffectsContainer { get; }

		RectTransform RequirementContainer { get; }

	}
}
