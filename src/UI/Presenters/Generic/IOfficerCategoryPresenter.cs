/*
 * Officer category with a title and a count, plus the grid that holds its entries.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IOfficerCategoryPresenter : IPresenter
	{
		void Init(string title, int count);

		RectTransform ContainerGrid { get; }
	}
}
