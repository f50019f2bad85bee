/*
 * Builds tooltip text for a Quality or a PossessionPresentation, and returns a colour string for
 * an integer enhancement value.
 */
using Priderel.Core;
using Priderel.Presentation.PresentationData;

namespace Galdelio.Assets.Code.Galdelio.UI.FormatHelpers
{
	public interface ITooltipHelper
	{
		string GetTooltipDescription(Quality quality);

		string GetTooltipDescription(PossessionPresentation possession);

		string GetColorForEnhancement(int value);
	}
}
