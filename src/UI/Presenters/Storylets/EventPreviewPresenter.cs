/*
 * Fills one clickable event preview card from an EventPreviewPresentation. It sets the icon,
 * resizes it to fit the card, and fills the name and description text. The button is disabled when
 * the event is locked. A click plays a sound and then hands off to the caller's action. Dispose
 * destroys the card's whole GameObject.
 */
using System;
using Candlelight.UI;
using Priderel.Core;
using Priderel.Presentation.Enums;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	using global::Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
	using global::Galdelio.Assets.Code.Galdelio.Utilities;

	public class EventPreviewPresenter : Presenter, IEventPreviewPresenter
    {
        [ReadOnly]
        public int EventId;
        public Image Icon;
        public HyperText Name;
        public HyperText Description;
        public Button Button;
        public AudioClip ClickSFX;

        /// <summary>
        /// Inverts Button.interactable, so setting true makes the button unclickable.
        /// </summary>
        public bool IsDisabed
        {
            get { return !Button.interactable; }
            set { Button.interactable = !value; }
        }

        public void Initialize(EventPreviewPresentation theEvent, Action onClick)
        {
            EventId = theEvent.Id;
            Icon.sprite = ImageHelper.GetIcon(theEvent.Image, IconSize.Normal);
            // Must run after the sprite is assigned, because ResizeImage reads Icon.sprite.rect.
            ResizeImage();
            Name.text = theEvent.Name;
            Description.text = theEvent.Description;
            IsDisabed = theEvent.IsLocked;
            // The click sound is a separate listener added before the caller's action is attached
            // through SetOnClick.
            Button.onClick.AddListener(() => SfxService.Play(ClickSFX, false));
            Button.SetOnClick(onClick);
		}

        public override void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Grows or shrinks the icon by the sprite's height difference from the default icon size,
        /// scaled to the preview size. For example, a sprite 40 taller than the default, with
        /// EventPreviewIconSize half of DefaultIconSize, gives heightDelta 20. The left edge then
        /// moves out by 20 and the top edge moves up by 20. A shorter sprite gives a negative delta
        /// and pulls both edges in.
        /// </summary>
        private void ResizeImage()
        {
            float height = Icon.sprite.rect.height;
            float heightDelta = height - ImageHelper.DefaultIconSize;

            heightDelta *= ImageHelper.EventPreviewIconSize / ImageHelper.DefaultIconSize;

            Icon.rectTransform.offsetMin = new Vector2(-heightDelta, 0);
            Icon.rectTransform.offsetMax = new Vector2(0, heightDelta);
		}

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/EventPreviewPresenter"; }
        }
    }
}
