/*
 * Draws one choice panel on the death screen: a title, a death image looked up by name and a
 * container that holds the choice's button. An unavailable choice hides its background and shows a
 * mask instead.
 */
using Candlelight.UI;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Death
{
    public class DeathChoicePresenter : Presenter, IDeathChoicePresenter
    {
        public Image Image;
        public HyperText Title;
        public RectTransform ButtonContainer;
        public RectTransform Background;
        public RectTransform UnavailableMask;

        RectTransform IDeathChoicePresenter.ButtonContainer
        {
            get { return ButtonContainer; }
        }

        /// <summary>
        /// Only the unavailable case changes the background and mask. An available choice leaves
        /// both as the prefab set them.
        /// </summary>
        public void Init(string title, bool available, string image)
        {
            Title.text = title;
            Image.sprite = ImageHelper.GetDeathIcon(image);
            if (!available)
            {
                Background.gameObject.SetActive(false);
                UnavailableMask.gameObject.SetActive(true);
            }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Death/DeathChoice"; }
        }
    }
}
