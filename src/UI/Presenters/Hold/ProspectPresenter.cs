/*
 * Presenter for the hold's prospect view. It only supplies the prefab path it loads from.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
	public class ProspectPresenter : Presenter, IProspectPresenter
	{
		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Hold/ProspectPresenter"; }
		}
	}
}
