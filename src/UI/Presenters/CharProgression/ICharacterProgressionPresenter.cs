/*
 * Progression screen presenter with containers for chosen and available facets and a footer
 * button. Init and UpdateBaseStats take the irons, mirrors, veils and hearts counts, Init also a
 * quality provider, and DestroyFacetObjects removes the given child objects.
 */
using System.Collections.Generic;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
	public interface ICharacterProgressionPresenter : IPresenter
	{
		RectTransform ChosenFacetsContent { get; }

		RectTransform AvailableFacetContent { get; }

		RectTransform FooterButton { get; }

		void Init(IWellKnownQualityProvider wellKnownQualityProvider, int irons, int mirrors, int veils, int hearts);

		void UpdateBaseStats(int irons, int mirrors, int veils, int hearts);

		void DestroyFacetObjects(List<GameObject> children);
	}
}
