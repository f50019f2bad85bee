/*
 * Chart scene marker initialised with a scene name, a radius and a 2D position.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Chart
{
	public interface IScenePresenter : IPresenter
	{
		void Initialize(string sceneName, float radius, Vector2 position);
	}
}
