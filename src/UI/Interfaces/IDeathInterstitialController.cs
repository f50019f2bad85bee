/*
 * Controller for the death interstitial, with a single Init call.
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IDeathInterstitialController : IController
	{
		void Init();
	}
}
