/*
 * Bar with a write-only level, and set up from hold, occupied hold and label text.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IFillBarPresenter : IPresenter
	{
		int Level { set; }

		void SetupIncrement(int hold, int occupiedHoldLevel, string holdText);
	}
}
