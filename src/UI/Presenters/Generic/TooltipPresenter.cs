/*
 * Runs a single tooltip box that is filled, moved to the mouse and faded through the animator's
 * Visible bool. Each Show overload sets the artwork, title and body, then places the box. The
 * overload taking a function also turns on per-frame updating, so Update re-reads the body every
 * frame until a Show without a function clears the flag. Hide only clears the animator bool, while
 * HideTooltipUIObject and ShowTooltipUIObject switch the object itself. SetDirection flips the
 * pivot and offset to keep the box on screen near the right and bottom edges.
 */
using System;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class TooltipPresenter : MonoBehaviour, ITooltipPresenter
    {
        /// <summary>
        /// Screen-pixel distance from the right and bottom edges at which SetDirection flips the
        /// box.
        /// </summary>
        private const float _borderMargin = 20;
        private const string _visibleAnimProp = "Visible";

        private IDisposable _fadeInProcess;
        private IDisposable _fadeOutProcess;

        private IDisposable _enter;
        private IDisposable _exit;

        public HorizontalLayoutGroup Layout;
        public HyperText Title;
        public HyperText Body;
        public Image Icon;
        public GameObject Artwork;
        public Animator Animator;
        public Vector2 Offset;
        
        private RectTransform _trans;

        /// <summary>
        /// The RectTransform is fetched on first access and cached after that.
        /// </summary>
        public RectTransform Trans { get { return _trans ?? (_trans = GetComponent<RectTransform>()); } }

        public void Show(Sprite image, string title, string body)
        {
            _updateOverTime = false;
            SetArtwork(image);
            SetText(title, body);
            SetPositionAndFade();
        }

        public void Show(string title, string body)
        {
            _updateOverTime = false;
            HideArtwork();
            SetText(title, body);
            SetPositionAndFade();
        }

        private bool _updateOverTime = false;
        private Func<string> _updateFunc;

        public void Show(string title, Func<string> content)
        {
            _updateOverTime = true;
            _updateFunc = content;

            HideArtwork();
            // The function is called once here, so the box has text on the first frame and Title
            // and Body visibility are decided from this first value. Update later changes only the
            // Body text, so a body that starts empty keeps its object hidden.
            SetText(title, content());
            SetPositionAndFade();
        }

        private void HideArtwork()
        {
            Artwork.SetActive(false);
        }

        private void SetArtwork(Sprite image)
        {
            Artwork.SetActive(true);
            Icon.sprite = image;
        }

        private void SetText(string title, string body)
        {
            // Each object is toggled only when its state has to change. Text is still assigned
            // afterwards, so a hidden field is cleared as well.
            if (string.IsNullOrEmpty(title) && Title.gameObject.activeInHierarchy) { Title.gameObject.SetActive(false); }
            if (!string.IsNullOrEmpty(title) && !Title.gameObject.activeInHierarchy){ Title.gameObject.SetActive(true);  }
            if (string.IsNullOrEmpty(body) && Body.gameObject.activeInHierarchy) { Body.gameObject.SetActive(false); }
            if (!string.IsNullOrEmpty(body) && !Body.gameObject.activeInHierarchy) { Body.gameObject.SetActive(true); }

            Title.text = title;
            // Trailing CR and LF characters are trimmed so that a body ending in a newline does
            // not leave a blank line at the bottom of the box.
            Body.text = string.IsNullOrEmpty(body) ? string.Empty : body.TrimEnd('\r', '\n');
        }

        private void SetPositionAndFade()
        {
            // The box is moved to the cursor before SetDirection, so the bounds test measures from
            // the cursor point.
            Trans.position = Input.mousePosition;
            SetDirection();
            Animator.SetBool(_visibleAnimProp, true);
        }

        private void Update()
        {
            // Only the Func overload sets the flag; the other Show overloads clear it, which stops
            // the per-frame body refresh.
            if (!_updateOverTime) { return; }
            var body = _updateFunc();
            Body.text = string.IsNullOrEmpty(body) ? string.Empty : body.TrimEnd('\r', '\n');
        }

        public void Hide()
        {
            Animator.SetBool(_visibleAnimProp, false);
        }

        public void HideTooltipUIObject()
        {
            gameObject.SetActive(false);
        }

        public void ShowTooltipUIObject()
        {
            gameObject.SetActive(true);
        }

        private void SetDirection()
        {
            // Both tests treat the box as extending right and down from its position. For example,
            // on a 1920-wide screen a 300-wide box at x 1650 gives 1950 >= 1900, so it flips left.
            var outOfBoundsRight = Trans.position.x + Trans.rect.width >= Screen.width - _borderMargin;
            var outOfBoundsBottom = Trans.position.y - Trans.rect.height <= _borderMargin;

            // Check if the element is out of bounds on both axis
            if (outOfBoundsRight && outOfBoundsBottom)
            {
                // A bottom-right pivot puts the box above and to the left of the cursor, and the
                // offset is negated on both axes to push it the same way.
                Trans.pivot = new Vector2(1, 0);
                Trans.position = Trans.position + new Vector3(-Offset.x, -Offset.y);
                Layout.childAlignment = TextAnchor.UpperRight;
                return;
            }
            if (outOfBoundsRight)
            {
                // Top-right pivot: the box hangs down and to the left, and its children align to
                // the right.
                Trans.pivot = new Vector2(1, 1);
                Trans.position = Trans.position + new Vector3(-Offset.x, Offset.y);
                Layout.childAlignment = TextAnchor.UpperRight;
                return;
            }
            if (outOfBoundsBottom)
            {
                // Bottom-left pivot: the box rises up and to the right of the cursor.
                Trans.pivot = new Vector2(0, 0);
                Trans.position = Trans.position + new Vector3(Offset.x, -Offset.y);
                Layout.childAlignment = TextAnchor.UpperLeft;
                return;
            }
            // Default case: a top-left pivot, so the box hangs down and to the right of the
            // cursor, shifted by Offset.
            Trans.pivot = new Vector2(0, 1);
            Trans.position = Trans.position + new Vector3(Offset.x, Offset.y);
            Layout.childAlignment = TextAnchor.UpperLeft;
        }
    }
}
