/*
 * Status category with the same members as IQualityCategoryPresenter: name, preview and expanded
 * grids, header click stream, Expanded flag, Init and Toggle.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IStatusQualityCategoryPresenter : IPresenter
	{
		string Name { get; }

		void Init(string title, bool expanded);

		RectTransform PreviewGrid { get; }

		RectTransform ExpandedGrid { get; }

		UniRx.IObservable<UniRx.Unit> OnClickHeader { get; }

		bool Expanded { get; }

		void Toggle();
	}
}
