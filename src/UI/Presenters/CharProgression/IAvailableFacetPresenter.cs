/*
 * Presenter for one available facet, set up from a BranchPresentation, three icon names and a
 * sprite provider, with a ViewFacet stream of UniRx Unit.
 */
using System;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
	public interface IAvailableFacetPresenter : IPresenter
	{
		void Init(
			BranchPresentation branchPresentation,
			string primaryIcon,
			string secondaryIcon,
			string thirdIcon,
			IWellKnownSpriteProvider spriteProvider);

		/// <summary>
		/// IObservable is qualified with UniRx because the imported System namespace declares its
		/// own IObservable.
		/// </summary>
		UniRx.IObservable<Unit> ViewFacet { get; }
	}
}
