/*
 * Shows a scene's chart picture by wrapping the scene's ChartImage in a centred sprite covering
 * the whole texture, and keeps the current sprite when the scene has no image.
 */
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Chart {
    public class ChartSceneObject : MonoBehaviour {
        public SpriteRenderer Image;

        public void Init(SceneData scene) {
            if (scene.ChartImage != null) {
                Image.sprite = Sprite.Create(scene.ChartImage,
                    new Rect(0f, 0f, scene.ChartImage.width, scene.ChartImage.height), new Vector2(0.5f, 0.5f));
            }
        }
    }
}
