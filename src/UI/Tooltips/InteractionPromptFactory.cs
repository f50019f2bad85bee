/*
 * Builds interaction prompt presenters. Create loads the prefab from Resources at a fixed path and
 * instantiates it under the given parent through the Zenject container, so the new instance
 * receives its injections.
 */
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Tooltips
{
	public class InteractionPromptFactory : Factory<InteractionPromptPresenter>
	{
		private readonly DiContainer _diContainer;

		private const string _prefabPath = "Prefabs/UI/Views/Generic/InteractionPrompt";

		public InteractionPromptFactory(DiContainer diContainer)
		{
			_diContainer = diContainer;
		}

		public InteractionPromptPresenter Create(RectTransform parent)
		{
			InteractionPromptPresenter original = Resources.Load<InteractionPromptPresenter>(_prefabPath);
			return _diContainer.InstantiatePrefabForComponent<InteractionPromptPresenter>(original, parent);
		}
	}
}
