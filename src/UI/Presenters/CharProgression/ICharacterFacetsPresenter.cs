/*
 * Facet presenter with two set-ups: a level and an availability flag, or a PossessionPresentation.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
	public interface ICharacterFacetsPresenter : IPresenter
	{
		void Init(int level, bool available);

		void Init(PossessionPresentation presentation);
	}
}
