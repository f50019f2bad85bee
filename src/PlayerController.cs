/*
 * Flies the player ship. Update reads IPlayerInput into throttle, turn and lateral flags, zeroing
 * them while time is stopped or a game loads, and hands a target speed to the Actor base.
 * FixedUpdate runs the physics step, drains fuel and turns engine use into whole heat points. A
 * separate tick subscription reads the character's heat, burns the hull and rolls for heat
 * consequences, and the active effects feed back into ReadControls. Equipment changes remount
 * weapons on the model's mount points, and a warp waits in WarpPortName until the target port's
 * scene is loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Player;
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using Galdelio.Assets.Code.Galdelio.UI.Enums;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using UniRx;
using UnityEngine;
using Zenject;
using IInstantiator = Galdelio.Assets.Code.Galdelio.Game.Services.IInstantiator;
using ManifestEffect = Galdelio.Assets.Code.Galdelio.Game.Player.HeatQualitativeConsequence.ManifestEffect;

/// <summary>
/// The player's locomotive: an Actor flown by IPlayerInput. Thrusting burns fuel and, like turning
/// and lateral moves, builds heat; too much heat damages the hull and manifests consequences.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : Actor
{
    /// <summary>
    /// These fields are filled by the Zenject container through [Inject].
    /// </summary>
    [Inject] private IPlayerInput _playerInput;
    [Inject] private ICharacterUpdateHandler _characterUpdateHandler;
    [Inject] private ICharacterService _characterService;
    [Inject] private ICharacterObservable _characterObservable;
    [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;
    [Inject] private IQualityRepository _qualityRepository;
    [Inject] private IConfiguration _config;
    [Inject] private IUnityTime _unityTime;
    [Inject] private ITime _time;
    [Inject] private IRandomUtility _randomUtility;
    [Inject] private IHeatConsequenceLibrary _heatConsequenceLibrary;
    [Inject] private IAvailableDiscoveries _availableDiscoveries;
    [Inject] private IInteractionPrompt _interactionPrompt;
    [Inject] private IInstantiator _instantiator;
    [Inject] private MetaNodeGraph _metaNodeGraph;
    [Inject] private PlayerCamera _playerCamera;

    /// <summary>
    /// These thresholds are compared with Displacement.magnitude / MaxSpeed in CurrentMomentum and
    /// should stay ascending, because the checks run from Fast down.
    /// </summary>
    [Header("Momentum (fractions of MaxSpeed)")]
    public float SlowMomentum = 0.1f;
    public float MediumMomentum = 0.4f;
    public float FastMomentum = 0.8f;

    public Animator LevelUpAnimator;
    /// <summary>
    /// The Animator trigger that PlayLevelUpAnimation fires.
    /// </summary>
    private const string LEVEL_UP = "LevelUp";

    /// <summary>
    /// Set from outside; TryToWarp clears it only after it has found the port.
    /// </summary>
    [HideInInspector] public string WarpPortName;

    /// <summary>
    /// Null until AddLocomotive runs; until then EquipArmaments and UpdateAudioAndAnimation do
    /// nothing.
    /// </summary>
    private LocomotiveProperties _locomotive;
    /// <summary>
    /// The discovery last shown in the prompt, so UpdatePrompt acts only when the latest discovery
    /// changes.
    /// </summary>
    private DiscoveryBehaviour _prompted;
    /// <summary>
    /// Signed: positive uses ForwardThrust and negative uses BackwardThrust. It is forced to 0 or 1
    /// by effects, fuel or cruise.
    /// </summary>
    private float _throttle;
    /// <summary>
    /// Toggled by the Cruise key and cleared by reverse input or ResetPlayer; pausing leaves it
    /// set.
    /// </summary>
    private bool _cruising;
    /// <summary>
    /// Fractional heat carried between fixed steps until it reaches a whole point.
    /// </summary>
    private float _heatBuffer;
    /// <summary>
    /// Heat ticks spent above HeatThreshold since the last recovery, still counted during grace
    /// ticks.
    /// </summary>
    private int _ticksOverThreshold;
    /// <summary>
    /// Heat ticks still to skip after a failed check.
    /// </summary>
    private int _ticksOfGrace;
    /// <summary>
    /// Active heat consequences, read by ReadControls to block or force thrust and weapons.
    /// </summary>
    private readonly List<ManifestEffect> _effects = new List<ManifestEffect>();

    /// <summary>
    /// The Transform is looked up once and cached in _trans.
    /// </summary>
    public Transform Trans => _trans != null ? _trans : (_trans = GetComponent<Transform>());

    public PlayerMomentum CurrentMomentum
    {
        get
        {
            // The velocity of the last physics update, as the ship met whatever this step's collisions report.
            var speed = Displacement.magnitude / MaxSpeed;
            // Example with the default fractions: MaxSpeed 10 and a displacement of 5 give 0.5,
            // which is below 0.8 but at least 0.4, so Medium.
            if (speed >= FastMomentum) return PlayerMomentum.Fast;
            if (speed >= MediumMomentum) return PlayerMomentum.Medium;
            if (speed >= SlowMomentum) return PlayerMomentum.Slow;
            return PlayerMomentum.None;
        }
    }

    protected override void Start()
    {
        TargetLayer = "Agent";
        base.Start();
        // HeatTick runs on every tick of _time; AddTo(this) ends the subscription when this
        // component is destroyed.
        _time.WhenTicks.Subscribe(x => HeatTick()).AddTo(this);
        // The Cruise key toggles on press.
        _playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Cruise).Subscribe(x => _cruising = !_cruising).AddTo(this);
        // Interaction fires on key release.
        _playerInput.WhenKeyUp.Where(x => x.Option == ControlOption.Interact).Subscribe(x => Interact()).AddTo(this);
        // Weapons are remounted whenever the character's equipment changes.
        _characterObservable.WhenEquipmentChange.Subscribe(x => EquipArmaments()).AddTo(this);
        // Made through the project container, so no scene unload removes it.
        _gameState.ReturningToTitleScreen.BindSingleTrigger(() => Destroy(gameObject), true);
    }

    /// <summary>
    /// Makes the model a child of the controller and mounts the equipped weapons on it.
    /// </summary>
    public void AddLocomotive(LocomotiveProperties locomotive)
    {
        _locomotive = locomotive;
        // With worldPositionStays false, the model keeps its local values; zeroing the local
        // position then puts it on the controller's origin.
        locomotive.Trans.SetParent(Trans, false);
        locomotive.Trans.localPosition = Vector3.zero;
        // Weapons are mounted after the model is parented, because their mount points belong to
        // the model.
        EquipArmaments();
    }

    public void EnablePlayer(Vector3 position)
    {
        Trans.position = position;
        // Called after the position is set, because ResetPlayer copies the transform position into
        // the rigidbody.
        ResetPlayer();
        gameObject.SetActive(true);
        _playerCamera.target = Trans;
        // Registers the node graph for the new position at once, instead of waiting for the next
        // heat tick.
        UpdateNodeGraph();
    }

    /// <summary>
    /// Stops the ship and clears its controls and heat consequences.
    /// </summary>
    public void ResetPlayer()
    {
        // Falls back to GetComponent when ActorRb is not set yet; RequireComponent guarantees
        // there is a Rigidbody2D.
        var rb = ActorRb != null ? ActorRb : GetComponent<Rigidbody2D>();
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0f;
        // Syncs the rigidbody with the transform, so the next physics step does not carry the ship
        // back to its old position.
        rb.position = Trans.position;
        _throttle = _targetSpeed = 0f;
        _angularThruster = 0;
        _leftLateralOn = _rightLateralOn = _cruising = false;
        _ticksOverThreshold = _ticksOfGrace = 0;
        // An empty list clears the effects and also reports the change to the observer.
        SetEffects(new List<ManifestEffect>());
    }

    /// <summary>
    /// Moves to the port in the scene named WarpPortName once that port is loaded; until then the
    /// name is kept and the warp retried.
    /// </summary>
    public void TryToWarp()
    {
        if (string.IsNullOrEmpty(WarpPortName)) return;
        // Matches the port whose parent scene has that name; the first match found wins.
        var port = FindObjectsOfType<PortBehaviour>().FirstOrDefault(x =>
        {
            var scene = x.GetComponentInParent<SceneBehaviour>();
            return scene != null && scene.GaldelioScene != null && scene.GaldelioScene.Name == WarpPortName;
        });
        // The scene is not loaded yet, so the name and the flag stay set and Update tries again
        // next frame.
        if (port == null) return;

        Trans.position = port.transform.position;
        ResetPlayer();
        WarpPortName = null;
        // Clearing both the name and the flag stops further attempts.
        _gameState.HavePortToWarpTo = false;
    }

    public override void PlayLevelUpAnimation()
    {
        if (LevelUpAnimator != null) LevelUpAnimator.SetTrigger(LEVEL_UP);
    }

    public override void ReceivedDamage(int damage)
    {
        if (_characterService.CurrentCharacter == null) return;
        // Damage lowers the Hull quality, which ChangeQualityLevel clamps at 0: 5 damage on Hull 3
        // leaves 0 and drops the possession.
        _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), -damage);
    }

    public override void ReceivedDamage(int damage, Vector2 force, Actor firingActor)
    {
        // The base handling runs first, then the hull loss.
        base.ReceivedDamage(damage, force, firingActor);
        ReceivedDamage(damage);
    }

    protected override void Update()
    {
        if (!_actorReady) return;
        // Retried every frame while a warp is pending.
        if (_gameState.HavePortToWarpTo) TryToWarp();
        UpdatePrompt();

        // While paused or loading, the controls go idle but _cruising is kept, so cruise resumes
        // afterwards.
        if (_gameState.TimeStopped || _gameState.LoadingGame)
        {
            _throttle = 0f;
            _angularThruster = 0;
            _leftLateralOn = _rightLateralOn = false;
        }
        else
        {
            ReadControls();
        }
        // Example: throttle -0.5 with BackwardThrust 4 gives a target speed of -2.
        _targetSpeed = _throttle * (_throttle > 0 ? ForwardThrust : BackwardThrust);
        base.Update();
    }

    private void ReadControls()
    {
        var vertical = _playerInput.GetInput(ControlOption.Vertical).Velocity;
        // Any reverse input cancels cruise.
        if (vertical < 0) _cruising = false;
        // Cruise holds full throttle only while vertical input is 0; forward input replaces it
        // with its own value.
        _throttle = _cruising && vertical == 0 ? 1f : vertical;
        // ThrusterOff or an empty tank takes priority over ThrusterOverdrive; overdrive forces
        // full throttle even with no input.
        if (_effects.Contains(ManifestEffect.ThrusterOff) || OutOfFuel()) _throttle = 0f;
        else if (_effects.Contains(ManifestEffect.ThrusterOverdrive)) _throttle = 1f;

        var horizontal = _playerInput.GetInput(ControlOption.Horizontal).Velocity;
        // Turning is all or nothing: any positive horizontal input gives 1 and any negative gives
        // -1.
        _angularThruster = horizontal > 0 ? 1 : horizontal < 0 ? -1 : 0;
        _leftLateralOn = _playerInput.GetInput(ControlOption.LateralThrustLeft);
        _rightLateralOn = _playerInput.GetInput(ControlOption.LateralThrustRight);

        // Fires on every frame the button reads held, unless a heat effect has disabled that
        // weapon.
        if (_playerInput.GetInput(ControlOption.Fire1) && PrimaryWeapon != null && !_effects.Contains(ManifestEffect.PrimaryWeaponOff))
            FireWeapon(true);
        if (_playerInput.GetInput(ControlOption.Fire2) && SecondaryWeapon != null && !_effects.Contains(ManifestEffect.SecondaryWeaponOff))
            FireWeapon(false);
    }

    private void FixedUpdate()
    {
        // No physics, fuel or heat while not ready or while dying.
        if (!_actorReady || Dying) return;
        var deltaTime = _unityTime.FixedDeltaTime();
        PhysicsUpdate(deltaTime);

        // The amount passed is deltaTime × |throttle|: 0.02 at full throttle on a 0.02 s step.
        if (_throttle != 0f) _characterUpdateHandler.FuelReduction(deltaTime * Mathf.Abs(_throttle));

        // Heat per unit moved, turned (degrees) or pushed sideways by each engine in use, handed on in whole points.
        var lateral = (_leftLateralOn ? 1 : 0) + (_rightLateralOn ? 1 : 0);
        // Linear heat counts only while throttle is applied, angular heat only while a turn
        // thruster fires. Example: throttle 1, ForwardVel 5, HeatPerUnitsLinear 0.2 and dt 0.02
        // add 0.02 per step, which makes one point after 50 steps.
        _heatBuffer += (Mathf.Abs(_throttle) * Mathf.Abs(ForwardVel) * _config.HeatPerUnitsLinear
            + Mathf.Abs(_angularThruster) * Mathf.Abs(ActorRb.angularVelocity) * _config.HeatPerUnitsAngular
            + lateral * LateralThrust * _config.HeatPerUnitsLateral) * deltaTime;
        if (_heatBuffer >= 1f)
        {
            _characterUpdateHandler.HeatIncrease((int)_heatBuffer);
            // Only whole points are sent and the remainder is kept: a buffer of 2.3 sends 2 and
            // keeps 0.3.
            _heatBuffer -= (int)_heatBuffer;
        }
    }

    private bool OutOfFuel()
    {
        var character = _characterService.CurrentCharacter;
        // The ship counts as out of fuel only when the fuel percentage is at 0 and no Fuel quality
        // is held; with no character it is never out.
        return character != null && character.PercentageThroughFuel <= 0f && !character.HasQualityAtAll(_wellKnownQualityProvider.Fuel());
    }

    private void Interact()
    {
        // Does nothing unless the discovery service allows interaction.
        if (!_availableDiscoveries.CanInteract(true)) return;
        _availableDiscoveries.GoToLastAvailableStoryletId();
    }

    /// <summary>
    /// Prompts for the latest discovery in range, e.g. "[Interact] Loot" with the bound key; hides the
    /// prompt when none is left.
    /// </summary>
    private void UpdatePrompt()
    {
        // With no discoveries, the default pair gives a null key, which hides the prompt.
        var latest = _availableDiscoveries.Discoveries.LastOrDefault().Key;
        // Acts only on change, so the prompt is not shown again every frame.
        if (latest == _prompted) return;
        _prompted = latest;
        if (latest == null)
            _availableDiscoveries.ShouldWeRemovePrompt();
        else
            _interactionPrompt.Show(("[Interact] " + DiscoveryInteraction.GetHumanReadableName(latest.InteractionType)).ReplaceInputTokens(_playerInput));
    }

    /// <summary>
    /// Once a second: the hull burns above HeatHullDamageThreshold; above HeatThreshold (after
    /// HeatThresholdGrace ticks, and HeatFailedGrace ticks after each failure) a failed check at
    /// HeatCheckFailRate % manifests a consequence; at HeatRecoveryLevel or below all clear.
    /// </summary>
    private void HeatTick()
    {
        var character = _characterService.CurrentCharacter;
        // Paused or loading ticks are skipped entirely, so no counter or grace advances.
        if (character == null || _gameState.TimeStopped || _gameState.LoadingGame) return;
        UpdateNodeGraph();

        var heat = character.Heat;
        // The HUD's heat reading follows this once-a-tick report.
        (_characterObservable as CharacterObservable)?.CharacterHeatChange(heat);
        // Burning starts strictly above the damage threshold, and the hull loses HeatHullDamage on
        // each such tick.
        var burning = heat > _config.HeatHullDamageThreshold;
        if (burning) character.AcquireQuality(_wellKnownQualityProvider.Hull(), -_config.HeatHullDamage);
        // Set on every tick, so the animation turns off once the heat drops.
        if (_locomotive != null && _locomotive.PlayerAnimationManager != null) _locomotive.PlayerAnimationManager.SetHeatDamageAnim(burning);

        // Recovery resets the counters, and reports cleared effects only when there were any.
        if (heat <= _config.HeatRecoveryLevel)
        {
            _ticksOverThreshold = _ticksOfGrace = 0;
            if (_effects.Any()) SetEffects(new List<ManifestEffect>());
            return;
        }
        // Between the recovery level and the threshold, counters and effects stay as they are,
        // which gives hysteresis.
        if (heat <= _config.HeatThreshold) return;

        _ticksOverThreshold++;
        if (_ticksOfGrace > 0)
        {
            _ticksOfGrace--;
            return;
        }
        // Example with HeatThresholdGrace 3: the first three ticks over the threshold never fail,
        // and from the fourth each tick rolls, passing when RandomPercent is above
        // HeatCheckFailRate.
        if (_ticksOverThreshold <= _config.HeatThresholdGrace || _randomUtility.RandomPercent() > _config.HeatCheckFailRate) return;

        // Grace starts on any failed check, even when no consequence turns out to be eligible.
        _ticksOfGrace = _config.HeatFailedGrace;
        // Eligible consequences exclude effects already active and must meet every quality
        // requirement; a null library or null requirement list counts as empty.
        var consequences = (_heatConsequenceLibrary.GetConsequences() ?? Enumerable.Empty<HeatQualitativeConsequence>())
            .Where(x => !_effects.Contains(x.Effect) && (x.QualityRequirements ?? new Galdelio.Assets.Code.Galdelio.Game.Helpers.QualityRequirement[0])
                .All(r => r.Test(_qualityRepository, character)))
            .ToList();
        if (consequences.Count == 0) return;
        // One random eligible effect is added; effects pile up until the heat falls to the
        // recovery level.
        SetEffects(_effects.Append(consequences[_randomUtility.RandomInt(consequences.Count)].Effect).ToList());
    }

    private void SetEffects(List<ManifestEffect> effects)
    {
        // Callers pass a new list, built before this Clear, so clearing _effects cannot empty the
        // argument.
        _effects.Clear();
        _effects.AddRange(effects);
        (_characterObservable as CharacterObservable)?.ManifestEffectChange(effects);
    }

    private void UpdateNodeGraph()
    {
        var graph = _metaNodeGraph.GetGraphForPoint(Trans.position);
        // Registers only on change; a point outside every graph keeps the current one.
        if (graph != null && graph != currentNodeGraph) NodeGraphRegister(graph);
    }

    /// <summary>
    /// Mounts the character's primary and secondary armaments on the model's weapon points.
    /// </summary>
    private void EquipArmaments()
    {
        // Needs both the model and a character; AddLocomotive and equipment changes call this
        // again.
        if (_locomotive == null || _characterService.CurrentCharacter == null) return;
        PrimaryWeapon = Mount(PrimaryWeapon, SlotType.Primary);
        SecondaryWeapon = Mount(SecondaryWeapon, SlotType.Secondary);
        // Armed when either weapon is mounted.
        if (_locomotive.PlayerAnimationManager != null) _locomotive.PlayerAnimationManager.Armed = PrimaryWeapon != null || SecondaryWeapon != null;
    }

    private Armament Mount(Armament current, SlotType slot)
    {
        // The old weapon is always destroyed, so a slot left empty loses its model too.
        if (current != null) Destroy(current.gameObject);
        var equipment = _characterService.GetArmament(slot);
        if (equipment == null || equipment.GameObject == null) return null;

        var animation = _locomotive.PlayerAnimationManager;
        // Uses the animation manager's weapon point for the slot, or the model root when there is
        // no manager.
        var mount = animation == null ? _locomotive.Trans : slot == SlotType.Primary ? animation.PrimaryWeapon : animation.SecondaryWeapon;
        var armament = _instantiator.Instantiate<Armament>(mount, equipment.GameObject);
        // Placed exactly on the mount point's world position.
        armament.transform.position = mount.position;
        return armament;
    }

    protected override void UpdateAudioAndAnimation()
    {
        if (_locomotive == null) return;
        // Right wins when both laterals are on: right gives -1, left gives 1.
        var lateral = _rightLateralOn ? -1 : _leftLateralOn ? 1 : 0;
        if (_locomotive.PlayerAnimationManager != null) _locomotive.PlayerAnimationManager.SetProperties(_angularThruster, _throttle, lateral);
        if (_locomotive.ActorAudioManager != null) _locomotive.ActorAudioManager.SetProperties(_angularThruster, _throttle, lateral);
    }
}
