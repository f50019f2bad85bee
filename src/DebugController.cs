/*
 * Runs an editor-only debug menu that a hotkey toggles: a modal presenter lists every quality, the
 * current character's possessed qualities and warp targets, and lets the user change quality
 * levels, reveal the chart or move the player. The constructor only binds the hotkey, and the
 * _debugDisplayed flag makes presses alternate between Show, which builds the presenters and
 * subscriptions through InitialiseScreen, and Hide, which disposes them. Stat edits go through
 * SetStat, PlusStat or MinusStat, each of which changes the current character and then rebuilds
 * the possessed-quality buttons so the displayed levels stay current. Pause state is recorded on
 * Show and consulted on Hide.
 */
using System.Collections;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc;
using Galdelio.Assets.Code.Priderel.Data;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug;
using Galdelio.Game.Data;
using UniRx;
using UnityEngine;
using Region = Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes.Region;
using Segment = Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes.Segment;

public class DebugController : Controller, IDebugController
{
    private IRepositoryManager _repositoryManager = null;
    private IQualityRepository _qualityRepository = null;
    private ICharacterService _characterService = null;
    private readonly IGameState _gameState;
    private IFooterController _footerController = null;
    private IHUDController _hudController = null;
    private IIndexController _indexController = null;
    private IConfiguration _configuration = null;
    private readonly IWorldGenerator _worldGenerator;
    private readonly IWorldManager _worldManager;
    private readonly ISceneLoader _sceneLoader;
    private readonly IChartController _chartController;
    private readonly MetaNodeGraph _metaNodeGraph;
    private readonly ILocomotiveService _locomotiveService;
    private readonly IPresenterFactory<IDebugPresenter> _presenterFactory;
    private readonly IPresenterFactory<IDebugStatAdjuster> _statAdjusterFactory;
    private readonly IPresenterFactory<IDebugDateAdjuster> _dateAdjusterFactory;
    private readonly IPresenterFactory<IDebugButtonPresenter> _menuButtonFactory;
    private IPlayerInput _playerInput = null;
    private IDebugPresenter _debugPresenter;
    private List<IDebugButtonPresenter> _statButtons;
    private List<IDebugButtonPresenter> _qPosButtons;
    private List<IDebugButtonPresenter> _warpButtons;
    private IDebugStatAdjuster _genericEdit;
    private IDebugDateAdjuster _dateEdit;

    private string _portName = string.Empty;
    private bool _debugDisplayed = false;
    /// <summary>
    /// Captured on Show, so Hide does not unpause a game that was already paused when the menu
    /// opened.
    /// </summary>
    private bool _gameWasPausedAlready = false;
    private System.IDisposable _moveToPort;
    
    public DebugController(IRepositoryManager repositoryManager,
        IQualityRepository qualityRepository, ICharacterService characterService,
        IGameState gameState, IPresenterFactory<IDebugPresenter> presenterFactory,
        IPresenterFactory<IDebugStatAdjuster> statAdjusterFactory, IPresenterFactory<IDebugDateAdjuster> dateAdjusterFactory,
        IPresenterFactory<IDebugButtonPresenter> menuButtonFactory, IPlayerInput playerInput, IConfiguration config,
        IWorldGenerator worldGenerator, IWorldManager worldManager, ISceneLoader sceneLoader, IChartController chartController,
        MetaNodeGraph metaNodeGraph, ILocomotiveService locomotiveService)
    {
        _repositoryManager = repositoryManager;
        _qualityRepository = qualityRepository;
        _characterService = characterService;
        _gameState = gameState;
        _presenterFactory = presenterFactory;
        _statAdjusterFactory = statAdjusterFactory;
        _dateAdjusterFactory = dateAdjusterFactory;
        _menuButtonFactory = menuButtonFactory;
        _playerInput = playerInput;
        _configuration = config;
        _worldGenerator = worldGenerator;
        _worldManager = worldManager;
        _sceneLoader = sceneLoader;
        _chartController = chartController;
        _metaNodeGraph = metaNodeGraph;
        _locomotiveService = locomotiveService;

        // The hotkey is the only way into the menu; no presenter exists until it is first pressed.
        BindDebugHotkey();
    }

    private void InitialiseScreen()
    {
        _gameWasPausedAlready = _gameState.GamePaused.Value;

        _debugPresenter = _presenterFactory.Create(Director.Modal, string.Empty);
        // Each presenter event is routed to a controller method; UpdateRepositories rebuilds the
        // whole screen.
        _debugPresenter.UpdateRepositories.Subscribe(x => UpdateRepositories());
        _debugPresenter.Refresh.Subscribe(x => RenderQPos());
        _debugPresenter.SpawnWorld.Subscribe(x => RevealChart());
        _debugPresenter.RefreshWarp.Subscribe(x => RefreshWarpPoints());


        // The adjusters are placed inside containers the debug presenter exposes, so they must be
        // created after it.
        _genericEdit = _statAdjusterFactory.Create(_debugPresenter.GenericEditor(), string.Empty);
        _dateEdit = _dateAdjusterFactory.Create(_debugPresenter.DateEditor(), string.Empty);

        var characterVM = _characterService.CurrentCharacter;
        _debugPresenter.SetupDetails(characterVM.Setting, characterVM.CurrentArea, characterVM.AtEvent);

        _statButtons = new List<IDebugButtonPresenter>();
        _warpButtons = new List<IDebugButtonPresenter>();
        // Every quality gets a stat button, and the one named "Date" also drives the date
        // adjuster; a second quality with that name would call Initialize again and add more
        // subscriptions to the same _dateEdit.
        foreach (var quality in _qualityRepository.GetAll())
        {
            _statButtons.Add(CreateStatEditButton(_debugPresenter.GetQualityList(), quality));
            
            if (quality.Name == "Date")
            {
                SetupDateAdjuster(quality);
            }
        }

        // The list must exist before RenderQPos, which disposes its current contents first.
        _qPosButtons = new List<IDebugButtonPresenter>();
        RenderQPos();

        // _warpButtons was created above for the same reason: RefreshWarpPoints disposes and
        // clears it before filling it.
        RefreshWarpPoints();
    }

    private void RenderQPos()
    {
        // Old buttons are disposed and dropped before new ones are made, so repeated calls replace
        // the list instead of appending to it.
        _qPosButtons.ForEach(x => x.Dispose());
        _qPosButtons.Clear();

        foreach (var qPos in _characterService.CurrentCharacter.QualitiesPossessedList)
        {
            _qPosButtons.Add(CreateQPosEditButton(_debugPresenter.GetQPosList(), qPos));
        }
    }

    private void BindDebugHotkey()
    {
        _playerInput.WhenKeyDown
            .Where(x => x.Option == ControlOption.Debug)
            .Subscribe(y => ToggleDebugMenu());
    }

    private void ToggleDebugMenu()
    {
        // Outside editor mode the hotkey does nothing.
        if (_configuration.EditorMode)
        {
            if (_debugDisplayed)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
    }

    private void Hide()
    {
        _statButtons.ForEach(x => x.Dispose());
        _genericEdit.Dispose();
        _dateEdit.Dispose();
        _debugPresenter.Dispose();

        _gameState.InDebugScreen = false;
        _debugDisplayed = false;

        // Unpauses only when the game was running at Show time and CannotChangeStorylet is false;
        // SetValueAndForceNotify notifies subscribers even if the value is already false.
        if (!_gameWasPausedAlready && !_gameState.CannotChangeStorylet.Value)
        {
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }
    }

    private void Show()
    {
        // Must be read before InitialiseScreen, which records the same value.
        _gameWasPausedAlready = _gameState.GamePaused.Value;

        InitialiseScreen();

        _gameState.InDebugScreen = true;
        _debugDisplayed = true;
    }

    private void UpdateRepositories()
    {
        // Reloads the repository data, then Hide and Show rebuild the screen from it, so a newly
        // added quality appears as a new stat button.
        _repositoryManager.Clear();
        _repositoryManager.DownloadAndConvertToBinary();
        _repositoryManager.Initialise();
        Hide();
        Show();
    }

    private IDebugButtonPresenter CreateStatEditButton(Transform parent, Quality quality)
    {
        IDebugButtonPresenter debugButton = _menuButtonFactory.Create(parent, string.Empty);
        debugButton.Trans.gameObject.name = quality.Name;
        debugButton.ButtonText = quality.Name;

        // The closure captures this button's quality, so clicking loads that quality into the
        // shared generic editor.
        debugButton.WhenClickButton.Subscribe(x => SetupGenericQualityAdjuster(quality));
        return debugButton;
    }

    private IDebugButtonPresenter CreateQPosEditButton(Transform parent, CharacterQPossession qPos)
    {
        IDebugButtonPresenter debugButton = _menuButtonFactory.Create(parent, string.Empty);
        debugButton.Trans.gameObject.name = qPos.AssociatedQuality.Name;
        // A quality named X at effective level 5 reads "X <b>5</b>", the level in bold.
        debugButton.ButtonText = qPos.AssociatedQuality.Name + " <b>" + qPos.EffectiveLevel + "</b>";

        debugButton.WhenClickButton.Subscribe(x => SetupGenericQualityAdjuster(qPos.AssociatedQuality));
        return debugButton;
    }

    private void SetupGenericQualityAdjuster(Quality quality)
    {
        // The shared editor is reinitialised and its Set and Max delegates are replaced, so only
        // the most recently clicked quality is changed.
        _genericEdit.Initialize(quality.Name);

        _genericEdit.Set = () => SetStat(quality, _genericEdit.GetLevelWanted());
        // Max sets the quality's Cap, or int.MaxValue when Cap is null.
        _genericEdit.Max = () => SetStat(quality, quality.Cap ?? int.MaxValue);
    }

    private void SetupDateAdjuster(Quality quality)
    {
        _dateEdit.Initialize();

        // These are subscriptions on the adjuster's observables, so each call adds handlers
        // instead of replacing them.
        _dateEdit.Set.Subscribe(x => SetStat(quality, _dateEdit.GetLevelWanted()));
        _dateEdit.Plus.Subscribe(x => PlusStat(quality, _dateEdit.GetLevelWanted()));
        _dateEdit.Minus.Subscribe(x => MinusStat(quality, _dateEdit.GetLevelWanted()));
    }

    /// <summary>
    /// SetStat assigns an absolute level, whereas PlusStat and MinusStat pass a change to
    /// AcquireQuality.
    /// </summary>
    private void SetStat(Quality quality, int level)
    {
        _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(quality, level);
        RenderQPos();
    }

    private void PlusStat(Quality quality, int amount)
    {
        _characterService.CurrentCharacter.AcquireQuality(quality, amount);
        RenderQPos();
    }

    private void MinusStat(Quality quality, int amount)
    {
        // The amount is negated, so a wanted value of 3 becomes a change of -3.
        _characterService.CurrentCharacter.AcquireQuality(quality, -amount);
        RenderQPos();
    }

    private void RevealChart()
    {
        // Clears every fog flag in every region and marks every landmark in every scene of every
        // segment as discovered.
        foreach(var region in _characterService.CurrentCharacter.GeneratedWorld.Regions)
        {
            for (int i = 0; i < region.FogBools.Count; i++)
            {
                region.FogBools[i] = false;
            }
            
            foreach (var segment in region.Segments)
            {
                foreach(var scene in segment.Value.GetAllScenes())
                {
                    foreach(var landmark in scene.Landmarks)
                    {
                        landmark.IsDiscovered = true;
                    }
                }
            }
        }

        // Fog is redrawn once, after all flags and landmarks have changed.
        _chartController.RedrawAllFog();
    }

    /// <summary>
    /// Coroutine that generates every segment of the current region except the current one, waiting
    /// for the scene loader after each, and only once all are generated unspawns those same
    /// segments.
    /// </summary>
    IEnumerator GenerateAllScenes()
    {
        foreach(var kvp in _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion().Segments)
        {
            if(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentSegment() != kvp.Value)
            {
                _worldGenerator.GenerateSegment(kvp.Value);

                while (_sceneLoader.IsLoading())
                {
                    // Yielding null waits one frame before checking IsLoading again.
                    yield return null;
                }
            }
        }

        foreach (var kvp in _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion().Segments)
        {
            if (_characterService.CurrentCharacter.GeneratedWorld.GetCurrentSegment() != kvp.Value)
            {
                _metaNodeGraph.UnspawnSegment(kvp.Value);
            }
        }
    }

    private void RefreshWarpPoints()
    {
        _warpButtons.ForEach(x => x.Dispose());
        _warpButtons.Clear();


        foreach (KeyValuePair<SegmentPosition, Segment> kvp in _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion().Segments)
        {
            // One warp button per scene in each segment's Essentials, across all segments of the
            // current region.
            foreach (var galdelioScene in kvp.Value.Essentials)
            {
                IDebugButtonPresenter debugButton = _menuButtonFactory.Create(_debugPresenter.GetWarpList(), string.Empty);
                debugButton.Trans.gameObject.name = galdelioScene.Id;
                debugButton.ButtonText = galdelioScene.Name;

                // The target is the scene position moved up by its radius, e.g. position (10, 4)
                // with radius 2 gives (10, 6).
                debugButton.WhenClickButton.Subscribe(x => WarpAndRot(galdelioScene.Name, galdelioScene.Position + new Vector2(0, galdelioScene.Radius)));

                _warpButtons.Add(debugButton);
            }
        }
    }

    private void Warp(Vector2 pos)
    {
        // Only moves the player transform; unlike WarpAndRot it does not touch game state or call
        // SetNameAndWarp.
        _locomotiveService.PlayerTransform.position = pos;
    }

    private void WarpAndRot(string sceneName, Vector2 pos)
    {
        // The port flag is cleared and the position set before SetNameAndWarp receives the scene
        // name.
        _gameState.HavePortToWarpTo = false;
        _locomotiveService.PlayerTransform.position = pos;
        _locomotiveService.SetNameAndWarp(sceneName);
    }
}
