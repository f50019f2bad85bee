/*
 * Journal panel that hands back its own RectTransform as the container its interface asks for.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Officers
{
	public class JournalPresenter : Presenter, IJournalPresenter
	{
		RectTransform IJournalPresenter.Container
		{
			get { return Trans; }
		}
		
		
		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Journal/Journal"; }
		}
	}
}
