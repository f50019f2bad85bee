/*
 * Provides a titled menu panel that exposes its own transform as the container, plus a separate
 * child for buttons, through IGenericMenu.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class GenericMenu : Presenter, IGenericMenu
    {
        public HyperText Title;
        public Image ImageScript;
        public RectTransform ButtonContainer;

        /// <summary>
        /// When the background should not be blocked, only the Image component is destroyed, not
        /// its GameObject. The null check covers an Image that is absent or already removed.
        /// </summary>
        public void Init(string title, bool blockBackground)
        {
            Title.text = title;

            if (!blockBackground && ImageScript != null)
            {
                Destroy(ImageScript);
            }
        }

        RectTransform IGenericMenu.Container { get { return Trans; } }
        RectTransform IGenericMenu.ButtonContainer { get { return ButtonContainer; } }
        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/GenericMenu"; } }
    }
}
