/*
 * Shows a text prompt by setting its title and switching an Animator's "Visible" bool; the
 * animator controller decides how the prompt appears and disappears. Show and Hide only toggle
 * that bool, while HideInteractionUIObject and ShowInteractionUIObject switch the whole GameObject
 * off or on.
 */
using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class InteractionPromptPresenter : MonoBehaviour, IInteractionPromptPresenter
    {
		public HorizontalLayoutGroup Layout;
        public HyperText Title;
        public HyperText Body;
        public Animator Animator;
        public Vector2 Offset;
        private const string _visibleAnimProp = "Visible";
        private RectTransform _trans;

        /// <summary>
        /// The RectTransform is looked up on first use and then cached.
        /// </summary>
        public RectTransform Trans { get { return _trans ?? (_trans = GetComponent<RectTransform>()); } }

        /// <summary>
        /// Only Title receives the text; Body, Layout and Offset are not touched here.
        /// </summary>
        public void Show(string content)
        {
            SetText(content);
            SetPositionAndFade();
        }

        private void SetText(string content)
        {
            Title.text = content;
        }

        private void SetPositionAndFade()
        {
            Animator.SetBool(_visibleAnimProp, true);
        }

        public void Hide()
        {
            Animator.SetBool(_visibleAnimProp, false);
        }

        public void HideInteractionUIObject()
        {
            gameObject.SetActive(false);
        }

        public void ShowInteractionUIObject()
        {
            gameObject.SetActive(true);
        }
    }
}
