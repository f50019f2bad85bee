/*
 * Exposes a vertical scroll view's container and footer objects through its interface and destroys
 * its own game object when disposed.
 */
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class VerticalScrollViewPresenter : Presenter, IVerticalScrollViewPresenter
    {
        public GameObject ContainerObject;
        public GameObject FooterObject;

        GameObject IVerticalScrollViewPresenter.ContainerObject
        {
            get { return ContainerObject; }
        }

        GameObject IVerticalScrollViewPresenter.FooterObject
        {
            get { return FooterObject; }
        }

        /// <summary>
        /// Initialise has an empty body, so calling it changes nothing.
        /// </summary>
        public void Initialise()
        {
        }

        /// <summary>
        /// Disposing removes the whole view object from the scene.
        /// </summary>
        public override void Dispose()
        {
            Destroy(gameObject);
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/VerticalScrollView"; } }
    }
}
