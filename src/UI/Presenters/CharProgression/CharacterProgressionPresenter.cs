/*
 * Backs the character progression panel. It exposes containers for chosen facets, available facets
 * and the footer button through explicit interface properties. It also shows the four base quality
 * values, each with a tooltip. Init binds the tooltips once and writes the numbers;
 * UpdateBaseStats can then refresh the numbers alone. DestroyFacetObjects removes facet entries
 * the caller has built inside the panel.
 */
using Candlelight.UI;
using Priderel.Core;
using Priderel.Core.Provider;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
    public class CharacterProgressionPresenter : Presenter, ICharacterProgressionPresenter
    {
        public RectTransform ChosenFacetContent;
        public RectTransform AvailableFacetContent;
        public RectTransform FooterButton;
        public GameObject IronObj;
        public GameObject MirrorsObj;
        public GameObject VeilsObj;
        public GameObject HeartsObj;
        public HyperText Iron;
        public HyperText Mirrors;
        public HyperText Veils;
        public HyperText Hearts;

        /// <summary>
        /// Explicit implementations let the interface expose these containers while the public
        /// fields stay assignable in the inspector under their own names.
        /// </summary>
        RectTransform ICharacterProgressionPresenter.ChosenFacetsContent
        {
            get { return ChosenFacetContent; }
        }

        RectTransform ICharacterProgressionPresenter.AvailableFacetContent
        {
            get { return AvailableFacetContent; }
        }

        RectTransform ICharacterProgressionPresenter.FooterButton
        {
            get { return FooterButton; }

        }

        /// <summary>
        /// Asks the provider for each of the four qualities and binds each quality's name and
        /// description as the tooltip on its stat object. The counts are then written through
        /// UpdateBaseStats, so both paths format the numbers the same way.
        /// </summary>
        public void Init(IWellKnownQualityProvider wellKnownQualityProvider, int irons, int mirrors, int veils, int hearts)
        {
            var ironQuality = wellKnownQualityProvider.Iron();
            var mirrorQuality = wellKnownQualityProvider.Mirrors();
            var veilQuality = wellKnownQualityProvider.Veils();
            var heartQuality = wellKnownQualityProvider.Hearts();

            Tooltip.Bind(IronObj, ironQuality.Name, ironQuality.Description);
            Tooltip.Bind(MirrorsObj, mirrorQuality.Name, mirrorQuality.Description);
            Tooltip.Bind(VeilsObj, veilQuality.Name, veilQuality.Description);
            Tooltip.Bind(HeartsObj, heartQuality.Name, heartQuality.Description);
            
            UpdateBaseStats(irons, mirrors, veils, hearts);
        }

        public void UpdateBaseStats(int irons, int mirrors, int veils, int hearts)
        {
            Iron.text = irons.ToString();
            Mirrors.text = mirrors.ToString();
            Veils.text = veils.ToString();
            Hearts.text = hearts.ToString();
        }

        /// <summary>
        /// Uses Unity's Destroy for each entry; the objects are removed at the end of the current
        /// frame, not immediately.
        /// </summary>
        public void DestroyFacetObjects(List<GameObject> children)
        {
            children.ForEach(child => Destroy(child));
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterProgression/CharacterProgressionPanel"; }
        }
    }
}
