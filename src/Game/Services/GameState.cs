/*
 * Holds the shared flags that services and UI read to know what the game is doing, such as docked,
 * paused, in a modal or in a chart. Three flags are UniRx reactive properties so that others can
 * subscribe to them. GamePaused is wired to drive Unity's global time scale. Some setters couple
 * flags: the jettison modal and the chart also set TimeStopped, and opening the debug screen
 * raises GamePaused.
 */
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public class GameState : IGameState
    {
        public GameState()
        {
            CannotChangeStorylet = new BoolReactiveProperty(false);
            ReturningToTitleScreen = new BoolReactiveProperty(false);
            GamePaused = new BoolReactiveProperty(false);
            SetupPausedBindings();
        }

        /// <summary>
        /// Disposes the three reactive properties, replaces them with fresh ones set to false, and
        /// rebinds the pause triggers. Anything subscribed to the old instances stops receiving
        /// values, so subscribers must subscribe again after this call.
        /// </summary>
        public void InitGameStateReactiveProperties()
        {
            CannotChangeStorylet.Dispose();
            ReturningToTitleScreen.Dispose();
            GamePaused.Dispose();

            CannotChangeStorylet = new BoolReactiveProperty(false);
            ReturningToTitleScreen = new BoolReactiveProperty(false);
            GamePaused = new BoolReactiveProperty(false);

            SetupPausedBindings();
        }
        
        private void SetupPausedBindings()
        {
            // When GamePaused turns true, Time.timeScale goes to 0 and TimeStopped to true. When
            // it turns false, the scale goes to 1 and TimeStopped to false, whatever the scale was
            // before pausing.
            GamePaused.BindTriggers(
                onTrue: () =>
                {
                    TimeStopped = true;
                    UnityEngine.Time.timeScale = 0;
                },
                onFalse: () =>
                {
                    TimeStopped = false;
                    UnityEngine.Time.timeScale = 1;
                });
        }
        
        public bool TitleScreen { get; set; }
        
        public ReactiveProperty<bool> ReturningToTitleScreen { get; set; }
        
        public bool LoadingGame { get; set; }
        
        public ReactiveProperty<bool> GamePaused { get; set; }
        
        public bool InDeathScreen { get; set; }
        
        public bool InPauseMenu { get; set; }
        
        public bool TimeStopped { get; set; }
        
        public bool IsDocked { get; set; }
        
        public bool IsMajorDock { get; set; }
        
        private bool _inModal;
        public bool InModal {
            get => _inModal;
            set => _inModal = value;
        }

        private bool _inJettisonModal;
        public bool InJettisonModal
        {
            get => _inJettisonModal;
            set 
            {
                // TimeStopped follows the modal flag without touching Time.timeScale.
                // CannotChangeStorylet is force-notified, so subscribers hear it even when the
                // value is unchanged.
                TimeStopped = value;
                CannotChangeStorylet.SetValueAndForceNotify(value);
                _inJettisonModal = value;
            }
        }

        private bool _inChart;
        public bool InChart
        {
            get => _inChart;
            set
            {
                // Like InJettisonModal, this only sets TimeStopped and leaves the time scale
                // alone.
                TimeStopped = value;
                _inChart = value;
            }
        }
        public bool PlayTestMode { get; set; }

        private bool _inDebugScreen;
        public bool InDebugScreen
        {
            get => _inDebugScreen;
            set
            {
                _inDebugScreen = value;
                // Only opening the debug screen sets GamePaused; closing it leaves the pause in
                // place.
                if(_inDebugScreen)
                    GamePaused.SetValueAndForceNotify(value);
            }
        }

        public ReactiveProperty<bool> CannotChangeStorylet { get; set; }
        
        public bool HasViewedIdents { get; set; }
        
        public bool HavePortToWarpTo { get; set; }
    }
}
