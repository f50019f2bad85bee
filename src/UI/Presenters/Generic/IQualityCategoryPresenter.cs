/*
 * Collapsible quality category: a name, preview and expanded grids, a header click stream, an
 * Expanded flag and Toggle; Init sets the title and starting state.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IQualityCategoryPresenter : IPresenter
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
