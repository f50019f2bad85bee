/*
 * Shows a category header for a group of officers: a title with a count, and a content container
 * that is hidden when the group is empty. The container's RectTransform is cached in Awake and
 * handed out through the interface so callers can fill it.
 */
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Candlelight.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class OfficerCategoryPresenter : Presenter, IOfficerCategoryPresenter
    {
        public HyperText Title;
        public GameObject Container;
        
		private RectTransform _containerGrid;

        /// <summary>
        /// For example, title "Engineers" with count 3 reads "Engineers (3)", and a count of 0
        /// deactivates the container.
        /// </summary>
        public void Init(string title, int count)
        {
            Title.text = title + " (" + count + ")";
            Container.SetActive(count > 0);
        }

        /// <summary>
        /// Holds null until Awake has run.
        /// </summary>
        RectTransform IOfficerCategoryPresenter.ContainerGrid
        {
            get { return _containerGrid; }
        }

        private void Awake() 
        {
            _containerGrid = Container.GetComponent<RectTransform>();
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/OfficerCategory"; } }

        static string ANIM_EXPANDED = "Expanded"; 
    }
}
