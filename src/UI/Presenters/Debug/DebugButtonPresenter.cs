/*
 * A debug-menu button whose label can be read and set and whose clicks are exposed as a stream.
 * Disposing it also destroys its GameObject.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine.UI;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug
{
    class DebugButtonPresenter : Presenter, IDebugButtonPresenter
    {
        public Button Button;
        public Text ButtonTextInspector;

        /// <summary>
        /// Reads and writes the label text directly, so the value always matches what is on screen.
        /// </summary>
        public string ButtonText
        {
            get { return ButtonTextInspector.text; }
            set { ButtonTextInspector.text = value; }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Debug/DebugButton"; }
        }

        IObservable<Unit> IDebugButtonPresenter.WhenClickButton { get { return Button.OnClickAsObservable(); } }

        /// <summary>
        /// Runs the base disposal first, then destroys the GameObject, so a disposed button also
        /// leaves the scene.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Destroy(gameObject);
        }
    }
}
