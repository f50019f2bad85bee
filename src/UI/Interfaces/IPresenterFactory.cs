/*
 * Creates T under a Transform with an optional prefab suffix, or under a parent GameObject; T is
 * covariant.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IPresenterFactory<out T>
	{
		T Create(Transform transform, string prefabSuffix = "");

		T Create(GameObject parent);
	}
}
