/*
 * Controller with one call, TwistStorylets, which receives the EventPresentation to work on.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
	public interface IStoryletTwistController : IController
	{
		void TwistStorylets(EventPresentation eventPresentation);
	}
}
