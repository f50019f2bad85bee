/*
 * Debug stat control for a named quality: read the wanted level, and assign the write-only Set and
 * Max actions.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug
{
	public interface IDebugStatAdjuster: IPresenter
	{
		int GetLevelWanted();

		void Initialize(string qualityName);

		Action Set { set; }

		Action Max { set; }
	}

}
