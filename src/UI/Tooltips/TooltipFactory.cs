/*
 * Builds tooltip presenters by loading the prefab at a fixed Resources path and instantiating it
 * under the given parent through the Zenject container, which injects the new instance.
 */
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Tooltips
{
	public class TooltipFactory : Factory<TooltipPresenter>
	{
		private readonly DiContainer _diContainer;

		private const string _prefabPath = "Prefabs/UI/Views/Generic/Tooltip";

		public TooltipFactory(DiContainer diContainer)
		{
			_diContainer = diContainer;
		}

		public TooltipPresenter Create(RectTransform parent)
		{
			TooltipPresenter original = Resources.Load<TooltipPresenter>(_prefabPath);
			return _diContainer.InstantiatePrefabForComponent<TooltipPresenter>(original, parent);
		}
	}
}
