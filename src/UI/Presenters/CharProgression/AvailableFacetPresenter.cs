/*
 * Fills one entry in the list of available facets: the branch icon and name, plus up to three
 * optional small icons. It also exposes the entry's button click as a stream.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UniRx;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.CharProgression
{
    public class AvailableFacetPresenter : Presenter, IAvailableFacetPresenter
    {
        public Image Icon;
        public HyperText Name;
        public Image Primary;
        public Image Secondary;
        public Image Tertiary;
        public Button Button;

        /// <summary>
        /// Each read wraps the same Button's click events in a fresh observable, so every
        /// subscriber gets every click.
        /// </summary>
        public IObservable<Unit> ViewFacet
        {
            get { return Button.OnClickAsObservable(); }
        }

        /// <summary>
        /// Each of the three icon slots is hidden when its name is null or empty, and is otherwise
        /// given the sprite the provider returns for that name. Init only ever hides slots and
        /// never reactivates them, so a slot hidden once stays hidden on a later Init.
        /// </summary>
        public void Init(BranchPresentation branchPresentation, string primaryIcon, string secondaryIcon, string thirdIcon, IWellKnownSpriteProvider spriteProvider)
        {
            Icon.sprite = ImageHelper.GetIcon(branchPresentation.Image, IconSize.Small);
            Name.text = branchPresentation.Name;

            if (string.IsNullOrEmpty(primaryIcon))
            {
                Primary.gameObject.SetActive(false);
            }
            else
            {
                Primary.sprite = spriteProvider.GetByName(primaryIcon);
            }

            if (string.IsNullOrEmpty(secondaryIcon))
            {
                Secondary.gameObject.SetActive(false);
            }
            else
            {
                Secondary.sprite = spriteProvider.GetByName(secondaryIcon);
            }

            if (string.IsNullOrEmpty(thirdIcon))
            {
                Tertiary.gameObject.SetActive(false);
            }
            else
            {
                Tertiary.sprite = spriteProvider.GetByName(thirdIcon);
            }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterProgression/AvailableFacet"; }
        }
    }
}
