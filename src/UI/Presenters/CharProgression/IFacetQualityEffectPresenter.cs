/*
 * Shows one facet quality effect: icon name, quality name, description, level and a setTo flag.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
	public interface IFacetQualityEffectPresenter : IPresenter
	{
		void Init(string iconName, string qualityName, string description, int level, bool setTo);
	}
}
