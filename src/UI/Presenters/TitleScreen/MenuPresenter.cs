/*
 * Title screen menu view that hands out its button container through the interface, so other code
 * can fill it with buttons. Dispose and DestroyMenuScreen both just destroy the view's GameObject.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
	public class MenuPresenter : Presenter, IMenuPresenter
	{
		public GameObject ButtonContainerObject;

		GameObject IMenuPresenter.ButtonContainerObject
		{
			get
			{
				return ButtonContainerObject;
			}
		}

		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/TitleScreen/TitleScreenUI";
			}
		}

		public void Initialise()
		{
		}

		public override void Dispose()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		public void DestroyMenuScreen()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
