/*
 * Shows a modal alert with a title, a body and a container for caller-added buttons. Init raises
 * the shared game state's InModal flag and Close lowers it, so the two must be called in pairs or
 * the flag stays set.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using UnityEngine;
using Candlelight.UI;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class AlertMessagePresenter : Presenter, IAlertMessagePresenter
    {
        [Inject]
        private IGameState _gameState;
        public HyperText Title;
        public HyperText Body;
        public RectTransform Buttons;

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/AlertMessage"; } }

        public RectTransform ButtonContainer() { return Buttons; }

        public void Init(string title, string content)
        {
            Title.text = title;
            Body.text = content;
            _gameState.InModal = true;
        }

        /// <summary>
        /// The flag is cleared before the object goes, so the game state stops reporting a modal
        /// once the alert is closed.
        /// </summary>
        public void Close()
        {
            _gameState.InModal = false;
            Destroy(gameObject);
        }
    }
}
