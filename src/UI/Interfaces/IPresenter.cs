/*
 * Base contract for UI presenters: a prefab path, an active switch, destruction, a root
 * RectTransform, and IDisposable.
 */
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IPresenter : IDisposable
	{
		string PrefabPath { get; }

		void SetActive(bool active);

		void Destroy();

		RectTransform Trans { get; }
	}
}
