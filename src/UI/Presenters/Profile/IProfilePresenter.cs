/*
 * Contract for the profile view. Init takes the name, avatar texture and four possession
 * presentations in one call, and categories go in CategoriesContainer.
 */
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Profile
{
    public interface IProfilePresenter : IPresenter
    {
        void Init(string name, Texture2D avatar, PossessionPresentation iron, PossessionPresentation hearts, PossessionPresentation mirrors, PossessionPresentation veils);
        RectTransform CategoriesContainer { get; }
    }
}
