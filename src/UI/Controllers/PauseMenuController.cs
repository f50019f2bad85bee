/*
 * Runs the in-game pause menu. The Pause key and the Resume button both go through PauseCalled,
 * which opens or closes a generic menu, flips IGameState.InPauseMenu, and pauses or unpauses the
 * game through GamePaused. The menu is built fresh with four buttons each time it opens and is
 * destroyed when it closes. The Options button hides the menu while an options controller is
 * shown. The title-screen route closes the menu, stops audio, and replaces every loaded scene
 * except the one named "UI" with the title scene.
 */
using System;
using System.Collections.Generic;
using Galdelio.Assets.Code.Priderel.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen;
using UniRx;
using UnityEngine.SceneManagement;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class PauseMenuController : Controller, IPauseMenuController
    {
        /// <summary>
        /// Recreated on each opening by InitPauseMenuScreen. Resume, Hide, Show and TitleScreen all
        /// act on whichever presenter was made last.
        /// </summary>
        private IGenericMenu _menuPresenter;

        private readonly IPresenterFactory<IGenericMenu> _menuPresenterFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _menuButtonPresenterFactory;
        private readonly IOptionsMenuController _optionsMenu;
        private readonly IInteractionPrompt _interactionPrompt;
        private readonly IGameState _gameState;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;

        private IPlayerInput _playerInput;
        private ILocomotiveService _player;
        private IHUDController _hudController;
        
        private const string TITLE_SCREEN = "Title Screen";

        /// <summary>
        /// Set when the menu opens while GamePaused is already true, for example because a
        /// Possessions or Profile panel paused the game. Closing the menu then leaves GamePaused
        /// true instead of unpausing underneath that panel.
        /// </summary>
        private bool _preventUnpausing;
        /// <summary>
        /// True while the options menu is showing. PauseCalled ignores the Pause key during that
        /// time, so the hidden menu can't be toggled underneath the options screen.
        /// </summary>
        private bool _inOptionsMenu;

        public PauseMenuController(
            IPresenterFactory<IGenericMenu> menuPresenterFactory,
            IPresenterFactory<IMenuButtonPresenter> menuButtonPresenterFactory,
            IPlayerInput playerInput,
            IGameState gameState,
            IHUDController hudController,
            ILocomotiveService player,
            IOptionsMenuController optionsMenu,
            IInteractionPrompt interactionPrompt,
            IMusicService musicService,
            ISFXService sfxService)
        {
            _menuPresenterFactory = menuPresenterFactory;
            _menuButtonPresenterFactory = menuButtonPresenterFactory;
            _playerInput = playerInput;
            _gameState = gameState;
            _hudController = hudController;
            _optionsMenu = optionsMenu;
            _interactionPrompt = interactionPrompt;
            _player = player;
            
            // Starts closed and unflagged, so the first Pause press takes the opening branch.
            _gameState.InPauseMenu = false;
            _preventUnpausing = false;
            _inOptionsMenu = false;
            _musicService = musicService;
            _sfxService = sfxService;
            
            InitKeybindings();
        }

        private void InitKeybindings()
        {
            // Every Pause key-down goes to PauseCalled, the same entry point the Resume button
            // uses.
            _playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Pause)
                .Subscribe(y =>
                {
                    PauseCalled();
                });
        }

        public void PauseCalled()
        {
            // The call does nothing while another screen owns input: the options menu, the death
            // screen, a modal, or the title screen. In that case InPauseMenu is not flipped
            // either.
            if (_inOptionsMenu || _gameState.InDeathScreen || _gameState.InModal || _gameState.TitleScreen)
            {
                return;
            }

            // Opening: pause the game only if nothing else has paused it already. Otherwise
            // remember that something else did.
            if (!_gameState.InPauseMenu)
            {
                if (!_gameState.GamePaused.Value)
                {
                   _gameState.GamePaused.SetValueAndForceNotify(true);
                }
                else
                {
                    _preventUnpausing = true;
                }
                
                InitPauseMenuScreen();
            }
            else
            {
                // Closing, traced: Possessions is open (GamePaused is true), so the first press
                // opens the menu with _preventUnpausing set. A second press destroys the menu,
                // clears the flag, and GamePaused stays true. With no panel open, GamePaused is
                // instead set false and notified before the menu is destroyed.
                if (_preventUnpausing)
                {
                    Resume();
                    _preventUnpausing = false;
                }
                else
                {
                    _gameState.GamePaused.SetValueAndForceNotify(false);

                    Resume();
                }
            }

            // Flipped after either branch, so InPauseMenu matches the state the branch just
            // produced.
            _gameState.InPauseMenu = !_gameState.InPauseMenu;
        }

        public void InitPauseMenuScreen()
        {
            // The presenter must exist before the Create*Button calls, because each of them reads
            // _menuPresenter.ButtonContainer.
            _menuPresenter = _menuPresenterFactory.Create(Director.TitleScreen);
            _menuPresenter.Init("Main Menu", true);

            CreateResumeButton();
            CreateOptionsButton();
            CreateReturnToTitleScreenButton();
            CreateQuitButton();
        }

        private void CreateOptionsButton()
        {
            var button = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer);

            button.WhenClickButton.Subscribe(x =>
            {
                GoToOptionsMenu();
            });

            button.ButtonText = "Options";
        }

        private void GoToOptionsMenu()
        {
            _inOptionsMenu = true;
            // Show is handed to the options controller as the way back. When it is called, it
            // clears _inOptionsMenu and reactivates this same menu rather than rebuilding it.
            Hide();
            _optionsMenu.Show(Show);
        }

        private void CreateResumeButton()
        {
            var button = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer);

            button.WhenClickButton.Subscribe(x =>
            {
                // Routed through PauseCalled so that closing by button follows the same unpause
                // and flag rules as the key.
                PauseCalled();
            });

            button.ButtonText = "Resume";
        }

        private void CreateReturnToTitleScreenButton()
        {
            var button = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer);

            button.WhenClickButton.Subscribe(x =>
            {
                // TitleScreen is passed in the position that follows the "Yes" label. The "Perhaps
                // not" label is given no action.
                Alerter.WithTwoButtons("Returning to Title Screen", 
                    "Leaving the game now will discard any progress you've made since last visiting Dock. Are you sure you want to quit?",
                    "Yes",
                    TitleScreen,
                    "Perhaps not");
            });

            button.ButtonText = "Return To Title Screen";
        }

        private void CreateQuitButton()
        {
            var button = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer);

            button.WhenClickButton.Subscribe(x =>
            {
                Quit();
            });

            button.ButtonText = "Quit";
        }

        private void Resume()
        {
            _menuPresenter.Destroy();
        }

        private void TitleScreen()
        {
            // Both audio stops take 1f. PauseCalled then closes the menu as a normal close would:
            // it sets InPauseMenu false and unpauses unless _preventUnpausing was set.
            _sfxService.StopAtmosphere(1f);
            _musicService.StopMusic(1f);
            PauseCalled();
            // Dispose runs after the Destroy that PauseCalled already performed through Resume.
            _menuPresenter.Dispose();
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);

            // Scenes are gathered first and unloaded afterwards, so the index loop runs over the
            // sceneCount read before any unload starts. Only the scene named "UI" is kept.
            var sceneQuantity = SceneManager.sceneCount;
            var scenesLoaded = new List<Scene>();
            for (var i = 0; i < sceneQuantity; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name != "UI")
                {
                    scenesLoaded.Add(scene);
                }
            }

            foreach (var scene in scenesLoaded)
            {
                SceneManager.UnloadSceneAsync(scene);
            }

            // Loaded additively so the kept UI scene stays alongside the title scene.
            SceneManager.LoadSceneAsync(TITLE_SCREEN, LoadSceneMode.Additive);
        }

        private void Hide()
        {
            // Deactivates the menu object without destroying it, so Show can bring back the same
            // buttons.
            _menuPresenter.Trans.gameObject.SetActive(false);
        }

        private void Show()
        {
            _inOptionsMenu = false;
            _menuPresenter.Trans.gameObject.SetActive(true);
        }

        private void Quit()
        {
            UnityEngine.Application.Quit();
        }
    }
}
