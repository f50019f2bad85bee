/*
 * Places one scene marker on the chart at a given local position. It sizes the marker square from
 * the radius and labels it with the scene's name.
 */
using Candlelight.UI;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Chart
{
    public class ScenePresenter : Presenter, IScenePresenter
    {
        public RectTransform SizeInidicator;
        public HyperText Text;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Chart/Scene"; }
        }

        /// <summary>
        /// sizeDelta sets both width and height to the radius value. A radius of 40 therefore gives
        /// a 40 by 40 marker.
        /// </summary>
        public void Initialize(string sceneName, float radius, Vector2 position)
        {
            Trans.localPosition = position;
            SizeInidicator.sizeDelta = new Vector2(radius, radius);
            Text.text = sceneName;
        }
    }
}
