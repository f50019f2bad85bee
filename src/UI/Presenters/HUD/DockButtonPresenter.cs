/*
 * Presenter for a dock button: it exposes one Text field for its label and names the prefab path
 * it loads from.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	public class DockButtonPresenter : Presenter, IDockButtonPresenter
	{
		public Text text;
		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/HUD/DockButton"; }
		}
	}
}
