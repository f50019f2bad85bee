/*
 * Draws one facet slot on the progression screen, in one of two modes. A level-based overload
 * shows an empty slot, dimmed to a quarter opacity when it cannot be chosen. A possession overload
 * shows the chosen facet's icon and its tooltip.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
    public class CharacterFacetsPresenter : Presenter, ICharacterFacetsPresenter
    {
        public HyperText Level;
        public CanvasGroup FacetCG;
        public Image Icon;
        public GameObject IconObj;

        /// <summary>
        /// The icon object is always hidden here. An available slot gets a "Choose a Facet"
        /// tooltip. An unavailable one gets no tooltip and alpha 0.25.
        /// </summary>
        public void Init(int level, bool available)
        {
            Level.text = level.ToString();
            IconObj.SetActive(false);
            if (!available)
            {
                FacetCG.alpha = 0.25f;
            }
            else
            {
                Tooltip.Bind(gameObject, "Choose a Facet");
            }
        }

        /// <summary>
        /// Sets the icon sprite and binds a tooltip made from the possession's level description
        /// and description. IconObj is not touched here.
        /// </summary>
        public void Init(PossessionPresentation presentation)
        {
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
            Tooltip.Bind(gameObject, presentation.LevelDescription, presentation.Description);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterProgression/FacetSlot"; }
        }
    }
}
