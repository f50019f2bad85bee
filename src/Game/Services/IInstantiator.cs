/*
 * Creates an instance of a prefab and returns its component of type T, either under a parent
 * Transform or not, from a prefab object or from a path string.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IInstantiator
	{
		T Instantiate<T>(Transform parent, GameObject prefab) where T : Component;

		T Instantiate<T>(GameObject prefab) where T : Component;

		T Instantiate<T>(Transform parent, string prefabPath) where T : Component;
	}
}
