/*
 * Runs the death screen shown when the captain dies and carries out the player's choice to leave
 * it. Init raises the in-death flag, fades out ambience and music, builds the interstitial and
 * wires three buttons. Quit crossfades to ReturnToTitleScreen. Resume unloads scenes and
 * crossfades to ContinueFromLastSave. Both paths unload every scene except "UI", load another
 * scene additively and clear the in-death flag. The stored interstitial presenter is shared by
 * Init and both exit paths, so Init must run before any button can be clicked.
 */
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Death;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen;
using System.Collections.Generic;
using UniRx;
using UnityEngine.SceneManagement;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
    public class DeathInterstitialController : Controller, IDeathInterstitialController
    {
        private readonly IPresenterFactory<IDeathInterstitialPresenter> _deathPresenterFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IPresenterFactory<IDeathChoicePresenter> _deathChoicePresenterFactory;
        private readonly IGameState _gameState;
        private readonly ISFXService _sfxService;
        private readonly IMusicService _musicService;
        private readonly IUIDirector _uiDirector;
        private readonly ICharacterService _characterService;
        private readonly ICharacterUpdateHandler _characterUpdateHandler;
        private readonly IEquipmentService _equipmentService;

        /// <summary>
        /// Set by Init and destroyed by whichever exit path runs, so each exit path relies on Init
        /// having been called first.
        /// </summary>
        private IDeathInterstitialPresenter _deathPresenter;

        /// <summary>
        /// Scene names passed to LoadSceneAsync; they must match scene names in the build exactly.
        /// </summary>
        private const string TITLE_SCREEN = "Title Screen";
        private const string INIT_GAME = "Init Game";

        public DeathInterstitialController(IPresenterFactory<IDeathInterstitialPresenter> deathPresenterFactory,
            IPresenterFactory<IMenuButtonPresenter> buttonFactory,
            IPresenterFactory<IDeathChoicePresenter> deathChoicePresenterFactory,
            IGameState gameState,
            ISFXService sfxService,
            IMusicService musicService,
            IUIDirector uiDirector,
            ICharacterService characterService,
            ICharacterUpdateHandler characterUpdateHandler,
            IEquipmentService equipmentService)
        {
            _deathPresenterFactory = deathPresenterFactory;
            _buttonFactory = buttonFactory;
            _deathChoicePresenterFactory = deathChoicePresenterFactory;
            _gameState = gameState;
            _sfxService = sfxService;
            _musicService = musicService;
            _uiDirector = uiDirector;
            _characterService = characterService;
            _characterUpdateHandler = characterUpdateHandler;
            _equipmentService = equipmentService;
        }

        public void Init()
        {
            // SetValueAndForceNotify raises a notification even when the value is already false,
            // so subscribers always see the reset on entering the screen.
            _gameState.InDeathScreen = true;
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(false);
            _sfxService.StopAtmosphere(1f);
            _musicService.StopMusic(1f);
            // The quit button goes in the interstitial's footer. The resume and legacy choices
            // fill its left and right containers, and each choice panel gets its own button.
            _deathPresenter = _deathPresenterFactory.Create(Director.TitleScreen);
            _deathPresenter.Init("The High Wilderness claims another");
            var quitButtonPresenter = _buttonFactory.Create(_deathPresenter.FooterButton);
            // Quit waits out a 2-second crossfade before tearing down. Resume instead unloads at
            // once and crossfades afterwards.
            quitButtonPresenter.WhenClickButton.Subscribe(x => _uiDirector.Crossfade(2f, ReturnToTitleScreen));
            quitButtonPresenter.ButtonText = "Quit to Title Screen";

            var leftPresenter = _deathChoicePresenterFactory.Create(_deathPresenter.LeftContainer);
            var leftButtonPresenter = _buttonFactory.Create(leftPresenter.ButtonContainer);
            leftButtonPresenter.WhenClickButton.Subscribe(x => PrepareToContinue());
            leftButtonPresenter.ButtonText = "Resume from last autosave";
            leftPresenter.Init("It is not my time!", true, "death_screen_restart");

            var rightPresenter = _deathChoicePresenterFactory.Create(_deathPresenter.RightContainer);
            var rightButtonPresenter = _buttonFactory.Create(rightPresenter.ButtonContainer);
            // The legacy button is deactivated below and its panel is shown as unavailable, so
            // this handler only logs.
            rightButtonPresenter.WhenClickButton.Subscribe(x => Disabled());
            rightButtonPresenter.ButtonText = "Pass on a legacy to a new captain";
            rightButtonPresenter.DeactivateButton();
            rightPresenter.Init("This feature has not yet been implemented - coming soon!", false, "death_screen_legacy");
        }

        /// <summary>
        /// Destroys the death UI first, then flags the return with a forced notification. It
        /// unloads everything but "UI" before requesting the title scene, so the title scene loads
        /// alongside the persistent UI scene only.
        /// </summary>
        private void ReturnToTitleScreen()
        {
            _deathPresenter.Destroy();
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);
            UnloadScenes();
            SceneManager.LoadSceneAsync(TITLE_SCREEN, LoadSceneMode.Additive);
            _gameState.InDeathScreen = false;
        }

        /// <summary>
        /// Scenes are unloaded before the crossfade starts. The save is loaded only in the
        /// crossfade callback, after ReturningToTitleScreen has been forced to true.
        /// </summary>
        private void PrepareToContinue()
        {
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);
            UnloadScenes();
            _uiDirector.Crossfade(2f, ContinueFromLastSave);
        }

        /// <summary>
        /// Order matters. The game is unpaused and the reactive game-state properties are
        /// re-created before the update handler is initialised again. The save is then loaded, and
        /// only after that is the init scene requested.
        /// </summary>
        private void ContinueFromLastSave()
        {
            _gameState.GamePaused.SetValueAndForceNotify(false);
            _deathPresenter.Destroy();
            _gameState.InDeathScreen = false;
            _gameState.InitGameStateReactiveProperties();
            // The update handler disposed its ticks when the scenes went.
            _characterUpdateHandler.Initialise(_characterService, _equipmentService);
            // TitleScreen is true while LoadMostRecentSave runs. It is set false straight after
            // LoadSceneAsync returns, and because that load is asynchronous, the flag is cleared
            // before the "Init Game" scene has finished loading.
            _gameState.TitleScreen = true;
            _characterService.LoadMostRecentSave();
            SceneManager.LoadSceneAsync(INIT_GAME, LoadSceneMode.Additive);
            _gameState.TitleScreen = false;
        }

        /// <summary>
        /// Takes a snapshot of every loaded scene first, then unloads. The index loop therefore
        /// reads a fixed list, and unload requests made during iteration cannot disturb it. Only a
        /// scene named exactly "UI" survives.
        /// </summary>
        private void UnloadScenes()
        {
            var sceneCount = SceneManager.sceneCount;
            var scenesToUnload = new List<Scene>();
            for (int i = 0; i < sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name != "UI")
                {
                    scenesToUnload.Add(scene);
                }
            }
            foreach (var scene in scenesToUnload)
            {
                SceneManager.UnloadSceneAsync(scene);
            }
        }

        //placeholder method
        private void Disabled()
        {
            UnityEngine.Debug.Log("It shouldn't be possible to click this.");
        }
    }
}
