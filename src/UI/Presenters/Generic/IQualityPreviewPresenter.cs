/*
 * Preview tile set up from one PossessionPresentation.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IQualityPreviewPresenter : IPresenter
	{
		void Init(PossessionPresentation presentation);
	}
}
