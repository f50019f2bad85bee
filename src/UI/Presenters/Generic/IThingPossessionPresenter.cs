/*
 * Possession tile holding a PossessionPresentation, set up with an option to hide the count, plus
 * a click action.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IThingPossessionPresenter : IPresenter
	{
		void SetButton(System.Action onClick);

		PossessionPresentation Possession { set; get; }

		void Init(PossessionPresentation presentation, bool hideCount);
	}
}
