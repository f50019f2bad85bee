/*
 * Drives the title menu: it applies stored audio preferences, builds the Continue, New Game, Load
 * Game, Options and Exit buttons, and turns their Rx click streams into scene changes.
 * InitTitleScreen must run first, because every handler reads the title presenter, the TitleScreen
 * script and the snippet list that it stores. Continue and New Game go through LoadRepos on the
 * TitleScreen script, then a two-second Director crossfade, then a character service call, and
 * finally MoveToNextScene, which tears down the menu and additively loads the Init Game scene.
 * Load Game hides the menu and builds a scroll view with one entry per save snippet, each with
 * Load and Delete buttons bound to its lineage folder.
 */
using System;
using System.Collections.Generic;
using Priderel.Core.DataInterfaces;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen;
using Galdelio.Game.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Controllers
{
    public class TitleScreenController : Controller, ITitleScreenController
    {
        private readonly IPresenterFactory<ITitleMenuPresenter> _titleScreenPresenterFactory;
        private readonly IPresenterFactory<IVerticalScrollViewPresenter> _scrollViewPresenterFactory;
        private readonly IPresenterFactory<ISaveGamePresenter> _saveGameViewPresenterFactory;
        private readonly IOptionsMenuController _optionsMenu;
        private readonly IPresenterFactory<ITitlescreenButtonPresenter> _titleButtonPresenterFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly ICharacterService _characterService;
        private readonly IConfiguration _config;
        private readonly ICharacterRepository _characterRepo;
        private readonly IGameState _gameState;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly IPreferencesService _preferencesService;
        private readonly IStoryletController _storyletController;
        /// <summary>
        /// Name of the scene that MoveToNextScene loads additively on top of the current one.
        /// </summary>
        private const string INIT_GAME = "Init Game";
        private ITitleMenuPresenter _titlePresenter;
        private IVerticalScrollViewPresenter _scrollViewPresenter;
        /// <summary>
        /// Snippets shown on the load screen; LoadChosenGameAfterRepoLoad searches this list by
        /// lineage folder, and ReturnFromLoadGameScreen replaces it with a fresh read from the
        /// repository.
        /// </summary>
        private List<SaveFileSnippet> _saveSnippets;
        /// <summary>
        /// Holds only the Continue and Load Game buttons, so Show can disable them when no save
        /// folders remain; the other menu buttons are never added.
        /// </summary>
        private List<ITitlescreenButtonPresenter> _titleLoadAndContinueButtons;
        private TitleScreen _titleScreenScript;
        /// <summary>
        /// Carries the folder picked on the load screen from LoadChosenGame to the crossfade
        /// callback that loads it.
        /// </summary>
        private string _lineageFolder;

        public TitleScreenController(
            IPresenterFactory<ITitleMenuPresenter> titleScreenPresenterFactory,
            IPresenterFactory<ITitlescreenButtonPresenter> titleScreenButtonPresenterFactory,
            ICharacterService characterService,
            IConfiguration config,
            IGameState gameState,
            IPresenterFactory<IVerticalScrollViewPresenter> scrollViewPresenterFactory,
            IPresenterFactory<ISaveGamePresenter> saveGamePresenterFactory,
            IOptionsMenuController optionsMenu,
            ICharacterRepository characterRepo,
            IMusicService musicService,
            ISFXService sfxService,
            IPreferencesService preferencesService,
            IPresenterFactory<IMenuButtonPresenter> buttonFactory,
            IStoryletController storyletController
        )
        {
            this._titleScreenPresenterFactory = titleScreenPresenterFactory;
            this._titleButtonPresenterFactory = titleScreenButtonPresenterFactory;
            this._scrollViewPresenterFactory = scrollViewPresenterFactory;
            this._saveGameViewPresenterFactory = saveGamePresenterFactory;
            this._storyletController = storyletController;
            this._buttonFactory = buttonFactory;
            this._optionsMenu = optionsMenu;
            this._characterService = characterService;
            this._config = config;
            this._characterRepo = characterRepo;
            this._gameState = gameState;
            this._lineageFolder = String.Empty;
            _musicService = musicService;
            _sfxService = sfxService;
            _preferencesService = preferencesService;
        }

        /// <summary>
        /// Sets up audio, clears any current character, and creates the title presenter in the
        /// Director HUD before creating the buttons in a fixed order into its container. Always
        /// returns null.
        /// </summary>
        public Action InitTitleScreen(List<SaveFileSnippet> snippets, TitleScreen titleScreenScript)
        {
            this._titleLoadAndContinueButtons = new List<ITitlescreenButtonPresenter>();
            this._titleScreenScript = titleScreenScript;

            SetupPlayerPrefs();
            // A character left over from earlier play is cleared here; Continue, New Game and Load
            // each set one again before the scene change.
            if (this._characterService.CurrentCharacter != null)
            {
                this._characterService.SetCurrentCharacter(null);
            }

            this._saveSnippets = new List<SaveFileSnippet>();
            // The empty list from the line above is replaced at once, so the caller's own list is
            // the one held and later searched.
            this._saveSnippets = snippets;

            this._titlePresenter = this._titleScreenPresenterFactory.Create(Director.HUD);
            
            this._titlePresenter.Initialise(this._config.GameVersion);
            
            this.CreateContinueButton();
            this.CreateNewGameButton();
            this.CreateLoadGameButton();
            this.CreateOptionsButton();
            this.CreateQuitButton();

            this._lineageFolder = String.Empty;
            
            return null;
        }

        /// <summary>
        /// MusicLoop is stored as an int: only 1 turns looping on, and any other value turns it
        /// off.
        /// </summary>
        private void SetupPlayerPrefs()
        {
            _musicService.SetVolume(_preferencesService.MusicVol);
            _musicService.ToggleLoop(_preferencesService.MusicLoop == 1);
            _sfxService.SetVolume(_preferencesService.SFXVol);
            _preferencesService.SetupPreferences();
        }

        private void CreateContinueButton()
        {
            // Each title button is created inside the presenter's button container, so
            // _titlePresenter must already exist when these Create methods run.
            var continueButton = this._titleButtonPresenterFactory.Create(this._titlePresenter.ButtonContainerObject);

            continueButton.WhenClickButton
                .Subscribe(x =>
                {
                    // Repositories are loaded first through the TitleScreen script; the crossfade
                    // is only requested from its completion callback, with Continue passed as the
                    // action.
                    this.LoadRepos(() =>
                    {
                        Director.Crossfade(2.0f, this.Continue);
                    });
                });

            continueButton.WhenSelectButton
                .Subscribe(x =>
                {
                    // Selecting a button, for example by keyboard or pad navigation, moves the
                    // menu highlighter to that button's transform.
                    this._titlePresenter.MoveHighlighter(continueButton.Trans);
                });

            continueButton.ButtonText = "Continue";
            // With zero save folders there is nothing to continue, so the button is created but
            // not interactable.
            if (this._characterRepo.SaveFolderCount() <= 0)
            {
                continueButton.SetInteractable(false);
            }

            this._titleLoadAndContinueButtons.Add(continueButton);
        }

        private void CreateNewGameButton()
        {
            // New Game is not added to _titleLoadAndContinueButtons, so Show never disables it.
            var newGameButton = this._titleButtonPresenterFactory.Create(this._titlePresenter.ButtonContainerObject);

            newGameButton.WhenClickButton
                .Subscribe(x =>
                {
                    this.LoadRepos(() =>
                    {
                        Director.Crossfade(2.0f, this.NewGame);
                    });
                });

            newGameButton.WhenSelectButton
                .Subscribe(x =>
            {
                this._titlePresenter.MoveHighlighter(newGameButton.Trans);
            });

            newGameButton.ButtonText = "New Game";
        }

        private void CreateLoadGameButton()
        {
            var loadGameButton = this._titleButtonPresenterFactory.Create(this._titlePresenter.ButtonContainerObject);

            loadGameButton.WhenClickButton
                .Subscribe(x =>
                {
                    // No repository load happens here; it happens later, per snippet, when that
                    // snippet's Load button is pressed.
                    this.LoadGame();
                });

            loadGameButton.WhenSelectButton
                .Subscribe(x =>
                {
                    this._titlePresenter.MoveHighlighter(loadGameButton.Trans);
                });

            loadGameButton.ButtonText = "Load Game";
            if (this._characterRepo.SaveFolderCount() <= 0)
            {
                loadGameButton.SetInteractable(false);
            }

            this._titleLoadAndContinueButtons.Add(loadGameButton);
        }

        private void CreateOptionsButton()
        {
            var optionsButton = this._titleButtonPresenterFactory.Create(this._titlePresenter.ButtonContainerObject);

            optionsButton.WhenClickButton
                .Subscribe(x =>
                {
                    this.GoToOptionsMenu();
                });

            optionsButton.WhenSelectButton
                .Subscribe(x =>
                {
                    this._titlePresenter.MoveHighlighter(optionsButton.Trans);
                });

            optionsButton.ButtonText = "Options";
        }

        private void CreateQuitButton()
        {
            var quitButton = this._titleButtonPresenterFactory.Create(this._titlePresenter.ButtonContainerObject);

            quitButton.WhenClickButton
                .Subscribe(x =>
                {
                    this.QuitApplication();
                });

            quitButton.WhenSelectButton
                .Subscribe(x =>
                {
                    this._titlePresenter.MoveHighlighter(quitButton.Trans);
                });

            quitButton.ButtonText = "Exit to Desktop";
        }

        private void CreateReturnButton()
        {
            // Placed in the scroll view's footer, so LoadGame must create _scrollViewPresenter
            // before calling this.
            var returnButton = this._buttonFactory.Create(this._scrollViewPresenter.FooterObject);

            returnButton.WhenClickButton
                .Subscribe(x =>
                {
                    this.ReturnFromLoadGameScreen();
                });

            returnButton.ButtonText = "Return to menu";
        }

        /// <summary>
        /// folderName is captured by both closures, which ties each Load and Delete button to a
        /// single save.
        /// </summary>
        private void CreateSnippetButtons(ISaveGamePresenter newSnippetObject, string folderName)
        {
            var loadButton = this._buttonFactory.Create(newSnippetObject.ControlsObject);
            loadButton.WhenClickButton
                .Subscribe(x =>
                {
                    LoadRepos(() =>
                    {
                        this.LoadChosenGame(folderName);
                    });
                });

            loadButton.ButtonText = "Load";

            var deleteButton = this._buttonFactory.Create(newSnippetObject.ControlsObject);
            deleteButton.WhenClickButton
                .Subscribe(x =>
                {
                    // Deletes the save from the repository and removes only its view;
                    // _saveSnippets stays unchanged until ReturnFromLoadGameScreen reads the
                    // snippets again.
                    this.DeleteChosenGame(newSnippetObject, folderName);
                });

            deleteButton.ButtonText = "Delete";
        }

        private void LoadRepos(Action actionOnLoad)
        {
            this._titleScreenScript.LoadRepos(actionOnLoad);
        }

        private void Continue()
        {
            this._characterService.LoadMostRecentSave();

            this.MoveToNextScene();
        }

        /// <summary>
        /// The title presenter is destroyed before the additive load starts, and the game state
        /// flag is cleared right after the async load is requested.
        /// </summary>
        private void MoveToNextScene()
        {
            this.DestroyTitleScreen();
            SceneManager.LoadSceneAsync(INIT_GAME, LoadSceneMode.Additive);
            this._gameState.TitleScreen = false;
        }

        private void NewGame()
        {
            // The new save takes its player name from configuration.
            this._characterService.CreateNewSave(this._config.DefaultPlayerName);
            this.MoveToNextScene();
        }

        private void GoToOptionsMenu()
        {
            // The title menu is hidden while options are open; the callback given to the options
            // controller shows the menu again.
            this.Hide();
            this._optionsMenu.Show(
                () =>
                {
                    this.Show();
                });
        }

        private void LoadGame()
        {
            this.Hide();

            // A new scroll view is created on each visit and disposed when leaving it, either on
            // return or on load.
            this._scrollViewPresenter = this._scrollViewPresenterFactory.Create(Director.TitleScreen);
            this.CreateReturnButton();
            this._saveSnippets.ForEach(x =>
            {
                this.SetupSnippet(x);

            });
        }

        /// <summary>
        /// The folder is stored in a field because the crossfade action takes no arguments.
        /// </summary>
        private void LoadChosenGame(string lineageFolder)
        {
            this._lineageFolder = lineageFolder;
            Director.Crossfade(2f, this.LoadChosenGameAfterRepoLoad);
        }

        private void LoadChosenGameAfterRepoLoad()
        {
            // Find returns null if no snippet has that folder name, and that null is passed on to
            // AttemptToLoadSave.
            this._characterService.AttemptToLoadSave(this._saveSnippets.Find(x => x.LineageFolderName == this._lineageFolder));

            // The load screen is disposed before the title presenter is destroyed and the next
            // scene is loaded.
            this._scrollViewPresenter.Dispose();
            this.MoveToNextScene();
        }

        private void DeleteChosenGame(ISaveGamePresenter newSnippetObject, string lineageFolder)
        {
            this._characterRepo.Delete(new GaldelioCharacter { LineageFolderName = lineageFolder });

            newSnippetObject.Dispose();
        }

        private Action SetupSnippet(SaveFileSnippet snippet)
        {
            var saveGameView = this._saveGameViewPresenterFactory.Create(this._scrollViewPresenter.ContainerObject);

            // SavedOn is formatted with the current culture, so the displayed date follows the
            // player's locale.
            saveGameView.InitSaveGameProperties($"{snippet.Name}", $"{snippet.Location}, {snippet.Region}",
                $"{snippet.SavedOn.ToString(global::System.Globalization.CultureInfo.CurrentCulture)}",
                $"{snippet.GameVersion}");

            this.CreateSnippetButtons(saveGameView, snippet.LineageFolderName);
            return null;
        }

        /// <summary>
        /// Disposes the load screen and reads the snippets again from the repository, so saves
        /// deleted there are gone the next time Load Game opens.
        /// </summary>
        private void ReturnFromLoadGameScreen()
        {
            this._scrollViewPresenter.Dispose();
            this._saveSnippets = new List<SaveFileSnippet>();
            this._saveSnippets = this._characterRepo.EnsurePresenceOfSnippets();
            this.Show();
        }

        private void Show()
        {
            this._titleScreenScript.AlphaNotesGO.SetActive(true);
            this._titlePresenter.Trans.gameObject.SetActive(true);

            // This only ever disables: if every save was deleted, Continue and Load Game become
            // unusable, and nothing in this method enables them again.
            if (this._characterRepo.SaveFolderCount() <= 0)
            {
                this._titleLoadAndContinueButtons.ForEach(x =>
                {
                    x.SetInteractable(false);
                });
            }
        }

        private void Hide()
        {
            // The alpha notes object is hidden together with the menu so that neither shows over
            // the load or options screens.
            this._titleScreenScript.AlphaNotesGO.SetActive(false);
            this._titlePresenter.Trans.gameObject.SetActive(false);
        }

        private void QuitApplication()
        {
            Application.Quit();
        }

        /// <summary>
        /// After this, _titlePresenter is null until InitTitleScreen runs again.
        /// </summary>
        public void DestroyTitleScreen()
        {
            this._titlePresenter.DestroyMenuScreen();
            this._titlePresenter = null;
        }
    }
}
