/*
 * Toggles the progression view, and filters an event's branches down to the ones it deems valid.
 */
using System.Collections.Generic;
using Priderel.Core;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface ICharacterProgressionController : IController
	{
		void Toggle();

		IEnumerable<Branch> ReturnValidBranches(IEnumerable<Branch> eventBranches);
	}
}
