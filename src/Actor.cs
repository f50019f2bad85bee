/*
 * Base MonoBehaviour for physics-driven objects that copies its inspector movement settings onto a
 * Rigidbody2D in Start. Movement comes from PhysicsUpdate, which a caller runs with the fixed step
 * length. It turns the protected intent fields (_targetSpeed, _angularThruster and the lateral
 * flags) into impulse, torque and direct velocity changes. Lateral thrust builds a shared heat
 * value that blocks it once saturated. Targeting helpers query Physics2D for colliders on a named
 * layer and return angles measured from transform.up. Firing passes TargetLayer and the injected
 * update handler to the Armament objects, and the actor registers with one NodeGraph at a time for
 * nearest-node lookups.
 */
using UnityEngine;
using Zenject;
using System;
using UnityEngine.SceneManagement;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using UnityEngine.Serialization;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Actor is Galdelio' primary game object. It represents any multidimensional object with physics.
/// </summary>
public abstract class Actor : MonoBehaviour
{
    /// <summary>
    /// Start dereferences this to set play-test mode, so injection has to happen before Start runs.
    /// </summary>
    [Inject]
    protected IGameState _gameState;

    public Rigidbody2D ActorRb;
    protected bool _actorReady = false;
    // The name of the initialization scene
    const string INIT_GAME_SCENE_NAME = "Init Game";

    [Tooltip("Max % decrease in AngularThrust when Thrusting forward or backward. No thrust = 100%, full thrust = this value.")]
    [Range(0f,1f)]
    public float AngularSpeedModifier = 0.5f;

    /// <summary>
    /// Forward speed cap along transform.up. PhysicsUpdate stops adding impulse above it, skid
    /// suppression clamps velocity to it, and it divides the requested speed in the turning
    /// modifier.
    /// </summary>
    public float MaxSpeed = 100;
    /// <summary>
    /// Multiplies LinearDrag while the requested speed is at most 0.2 in magnitude, so an actor
    /// with no thrust input brakes harder.
    /// </summary>
    public float LinearDragStopMod = 2;

    /// <summary>
    /// Impulse requested along transform.up on each PhysicsUpdate; negative values push backward.
    /// Not assigned in this class.
    /// </summary>
    protected float _targetSpeed;
    protected bool _leftLateralOn;
    protected bool _rightLateralOn;

    [Header("Movement Settings")]
    public float ForwardThrust;
    public float BackwardThrust;
    public float LateralThrust;
    public float AngularThrust;
    public float Mass;
    public float LinearDrag;
    public float AngularDrag;

    [Range(0f,1f)]
    public float SkidSuppression = 1f;

    public float ThrustDepletion = 1f;
    public float ThrustRegain = 0.5f;

    /// <summary>
    /// Set by CalcuateThrustDecay when heat saturates. While it is true, PhysicsUpdate clears both
    /// lateral flags and adds no lateral velocity.
    /// </summary>
    protected bool _thrustBlocked;
    //stop angular drag
    private static float _angularDragStopMod = 2f;
    //Angular thrust direction
    [ReadOnly]
    public int _angularThruster;

    [ReadOnly]
    public float _thrustHeat;

    /// <summary>
    /// Holds the body's velocity as of the latest PhysicsUpdate, not a position change.
    /// </summary>
    [ReadOnly]
    public Vector3 Displacement;

    [Space(10f)]
    [Header("Tags")]
    public AgentTag[] Tags;

    [Header("Armaments")]
    public Armament PrimaryWeapon;
    public Armament SecondaryWeapon;
    protected bool FiringPrimaryWeapon = false;
    protected bool FiringSecondaryWeapon = false;

    [Inject]
    public IEquipmentLibrary EquipmentLibrary;

    [Inject]
    private ICharacterUpdateHandler _characterUpdateHandler;

    /// <summary>
    /// Layer name handed to each weapon's InitiateFiring; empty unless something assigns it.
    /// </summary>
    [HideInInspector]
    public string TargetLayer = String.Empty;

    /// <summary>
    /// The single graph this actor is registered with, set by NodeGraphRegister and queried by
    /// GetNearestNode.
    /// </summary>
    protected NodeGraph currentNodeGraph;

    protected abstract void UpdateAudioAndAnimation();

    /// <summary>
    /// Scale the left and right lateral velocity change in PhysicsUpdate; at 1 the full
    /// LateralThrust is applied.
    /// </summary>
    protected float LeftLateralMod = 1f;
    protected float RightLateralMod = 1f;
    /// <summary>
    /// Velocity component along transform.up, recomputed at each PhysicsUpdate before the max speed
    /// check.
    /// </summary>
    protected float ForwardVel = 0f;

    /// <summary>
    /// True if the actor is dying.
    /// </summary>
    [HideInInspector]
    public bool Dying;

    protected Transform _trans;

    protected Actor()
    {}

    void Awake()
    {
        _trans = GetComponent<Transform>();
    }

    /// <summary>
    /// Start is called before the first frame update.
    /// </summary>
    protected virtual void Start()
    {
        // Subclasses overriding Start need this base call, since it resolves the Rigidbody2D,
        // marks the actor ready and applies the physics settings.
        Dying = false;

        // Find the physics component for the base actor.
        if (ActorRb == null)
        {
            // Only looked up when none was assigned in the inspector, so an assigned body on
            // another object is kept.
            ActorRb = GetComponent<Rigidbody2D>();
        }

        // When the lookup for the init scene gives a null name, the shared game state is switched
        // to play-test mode; otherwise it is left alone.
        if (SceneManager.GetSceneByName(INIT_GAME_SCENE_NAME).name == null)
            _gameState.PlayTestMode = true;
        // Enable the actor.
        _actorReady = true;

        // Must follow the ActorRb lookup above. PhysicsUpdate rewrites drag and angular drag on
        // every step, so those two hold only until the first step, while mass stays.
        SetupPhysics();
    }

    private void SetupPhysics()
    {
        ActorRb.mass = Mass;
        ActorRb.drag = LinearDrag;
        ActorRb.angularDrag = AngularDrag;
    }

    /// <summary>
    /// Unlike Start, this always replaces ActorRb with this object's own Rigidbody2D, and it
    /// neither resets Dying nor applies Mass and drag.
    /// </summary>
    public void Setup()
    {
        _actorReady = true;
        ActorRb = GetComponent<Rigidbody2D>();
    }
    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    protected virtual void Update()
    {
        UpdateAudioAndAnimation();
    }

        /// <summary>
    /// Gets the angle closest to the Dot product of defined game object defined by targetLayer for firing purposes.
    /// </summary>
    public float CheckForValidTargetAndReturnAngle(string targetLayerName, float weaponRange, float currentAngle)
    {
        // Store Target layer
        int maskBitPath = LayerMask.NameToLayer(targetLayerName);
        // Turns the layer index into a one-bit mask for OverlapCircleAll; for example, layer 8
        // becomes 256.
        maskBitPath = (1 << maskBitPath);

        // Collider2D distance check from this position
        Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, weaponRange, maskBitPath);

        // Store the closest target
        Dictionary<float, float> _closestEnemyDict = new Dictionary<float, float>();

        // If there is > 0 valid enemy results
        if (results.Length > 0)
        {
            // Keeps only colliders within 90 degrees of transform.up (positive dot product), keyed
            // by distance so the nearest one's angle can be picked.
            for (int i = 0; i < results.Length; i++)
            {
                // Check if enemy is infront of this actor
                Vector3 dir = (results[i].gameObject.transform.position - transform.position).normalized;
                float dot = Vector3.Dot(dir, transform.up);

                // Add the target if it is in front
                if (dot > 0f)
                {
                    Debug.Log("Target is in front of this game object.");
                    // Distance to possible target
                    float distance = Vector2.Distance(results[i].gameObject.transform.position, transform.position);

                    // Angle to target
                    float angToEnemy = CalculateAngleToTarget(results[i].gameObject.transform);
                    Debug.Log("Enemy Angle: " + angToEnemy);

                    _closestEnemyDict.Add(distance, angToEnemy);
                }
            }

            // Sort Dictionary by key
            var sortedEnemies = _closestEnemyDict.OrderBy(x => x.Key);

            // Return the lowest key's value for the most ideal target, or the current angle when
            // none is in front
            return _closestEnemyDict.Count > 0 ? sortedEnemies.First().Value : currentAngle;
        }

        return currentAngle;
    }

    /// <summary>
    /// Gets the current angle to the given target.
    /// </summary>
    public float CalculateAngleToTarget(Transform target)
    {
        Vector3 targetDir = target.position - transform.position;
       
        // A 0 degree rotation leaves transform.up unchanged, so this is the unsigned angle between
        // up and the target, from 0 to 180. The side is not encoded; DetermineTargetsLocation
        // gives it.
        float angle = Vector3.Angle(Quaternion.AngleAxis(0f, transform.forward) * transform.up, targetDir);

        return angle;
    }

    public float DetermineTargetsLocation(Vector3 direction)
    {
        float result = 0;

        // For an unrotated transform, up (0,1,0) crossed with forward (0,0,1) is (1,0,0), the
        // actor's right. The dot product's sign gives 1 for right and -1 for left, and 0 when the
        // direction lies exactly along the up axis.
        Vector3 right = Vector3.Cross(transform.up, transform.forward);

        // Determine if right or left of actor
        float dot = Vector3.Dot(right, direction);

        // Right of actor
        if (dot > 0)
        {
            result = 1;
        }// Left of actor
        else if (dot < 0)
        {
            result = -1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    #region NodeGraph
    /// <summary>
    /// Leaves the previous graph first, even when it is the same graph, then registers with the new
    /// one.
    /// </summary>
    public void NodeGraphRegister(NodeGraph nodeGraph)
    {
        // Unregister before registering elsewhere
        if (currentNodeGraph != null)
        {
            currentNodeGraph.Unregister(this);
        }

        nodeGraph.RegisterActor(this);
        currentNodeGraph = nodeGraph;
    }
    /// <summary>
    /// currentNodeGraph is not cleared, so GetCurrentNodeGraph and GetNearestNode keep using the
    /// graph the actor left.
    /// </summary>
    public void NodeGraphUnregister()
    {
        if (currentNodeGraph != null)
            currentNodeGraph.Unregister(this);
    }

    #endregion

    #region Character
    public virtual void PlayLevelUpAnimation()
    {}

    #endregion

    #region Movement
    /// <summary>
    /// The argument scales only lateral thrust. The forward impulse and torque are applied once per
    /// call, and heat uses Time.fixedDeltaTime directly.
    /// </summary>
    public void PhysicsUpdate(float fixedDeltaTime)
    {
        // Above 0.2 normal drag applies; otherwise drag is LinearDrag times LinearDragStopMod, for
        // example 1 x 2 = 2.
        if (Math.Abs(_targetSpeed) > .2f || Math.Abs(_targetSpeed) < -.2f)
            ActorRb.drag = LinearDrag;
        else
            ActorRb.drag = LinearDrag * LinearDragStopMod;

        float tempTargetSpeed = _targetSpeed;
        ForwardVel = Vector2.Dot (ActorRb.velocity, ActorRb.gameObject.transform.up);

        // Zeroes the impulse once forward speed exceeds MaxSpeed, for example 120 against 100.
        // Backward and sideways speed are not checked.
        int hitMaxSpeed = ForwardVel > MaxSpeed ? 0 : 1;
        tempTargetSpeed *= hitMaxSpeed;
        ActorRb.AddRelativeForce(Vector2.up * tempTargetSpeed, ForceMode2D.Impulse);

        float absoluteSpeed = _targetSpeed > 0f ? _targetSpeed : -_targetSpeed;
        // Turning weakens as requested speed rises. With MaxSpeed 100, a _targetSpeed of 30 gives
        // 0.7, and 80 gives 0.2, which is clamped up to AngularSpeedModifier (0.5 by default).
        float speedModifier = Mathf.Clamp(1 - (absoluteSpeed / MaxSpeed), AngularSpeedModifier, 1);

        if (_angularThruster != 0) {
            ActorRb.angularDrag = AngularDrag;
            // A positive _angularThruster yields negative torque, which in Unity 2D turns the body
            // clockwise.
            ActorRb.AddTorque(_angularThruster * -(AngularThrust * speedModifier * 10));
        } else {
            // With no turn input, angular drag is doubled (_angularDragStopMod) so rotation
            // settles.
            ActorRb.angularDrag = AngularDrag * _angularDragStopMod;
        }

        if (_thrustBlocked)
        {
            _leftLateralOn = false;
            _rightLateralOn = false;
        } else {
            // Lateral thrust edits velocity directly rather than adding force. It is rotated into
            // the actor's frame: local -x for left, +x for right.
            if (_leftLateralOn)
                ActorRb.velocity += (Vector2) (transform.rotation
                    * new Vector3(-LateralThrust * fixedDeltaTime * LeftLateralMod, 0f));
            if (_rightLateralOn)
                ActorRb.velocity += (Vector2) (transform.rotation
                    * new Vector3(LateralThrust * fixedDeltaTime * RightLateralMod, 0f));
        }

        // Runs after the lateral flags are used, so a block set here takes effect on the next
        // call.
        CalcuateThrustDecay();
        if (!_leftLateralOn && !_rightLateralOn)
            ActorRb.velocity = Vector2.Lerp(ActorRb.velocity, Vector2.ClampMagnitude(ActorRb.velocity, MaxSpeed), SkidSuppression);
        Displacement = ActorRb.velocity;
    }
    /// <summary>
    /// With 0.02 s steps and ThrustDepletion 1, heat reaches 1 after 50 steps of lateral thrust.
    /// With ThrustRegain 0.5, cooling from 1 back to 0 then takes 100 steps.
    /// </summary>
    private void CalcuateThrustDecay()
    {
        if(_leftLateralOn || _rightLateralOn && !_thrustBlocked)
        {
            
            // _thrustHeat rises at ThrustDepletion per second while lateral thrust is on.
            // Reaching 1 blocks lateral thrust until it cools back to 0, so the block has
            // hysteresis.
            if(_thrustHeat>= 1f)
            {
                _thrustBlocked = true;
                _thrustHeat = 1f;
            }
            else
                _thrustHeat += UnityEngine.Time.fixedDeltaTime * ThrustDepletion;
        }
        else
        {
            if (_thrustHeat <= 0f)
            {
                _thrustHeat = 0f;
                _thrustBlocked = false;
            }
            else
                _thrustHeat -= UnityEngine.Time.fixedDeltaTime * ThrustRegain;
        }
    }

    #endregion
    #region Nodegraph Distance Calc
    /// <summary>
    /// Requires an earlier NodeGraphRegister; with no graph, currentNodeGraph is null and this call
    /// throws.
    /// </summary>
    public virtual AStarNode GetNearestNode()
        {
            return currentNodeGraph.GetClosestNode(transform.position);
        }
    #endregion

    #region Weapons
    /// <summary>
    /// A request for one weapon never falls through to the other; if the primary is cooling down,
    /// nothing fires.
    /// </summary>
    public virtual void FireWeapon(bool primary)
    {
        if (Dying) return;
        
        if (primary && !FiringPrimaryWeapon && !PrimaryWeapon.WeaponCoolingdown)
        {
                FirePrimary();
        }
        else if(!primary && !FiringSecondaryWeapon && !SecondaryWeapon.WeaponCoolingdown)
        {
                FireSecondary();
        }
    }

    protected void FirePrimary()
    {
        // The cooldown flag is raised before InitiateFiring. This class never lowers it, so
        // FireWeapon refuses the weapon until WeaponCoolingdown is cleared elsewhere.
        PrimaryWeapon.WeaponCoolingdown = true;
        PrimaryWeapon.InitiateFiring(TargetLayer, _characterUpdateHandler, this);
    }

    protected void FireSecondary()
    {
        SecondaryWeapon.WeaponCoolingdown = true;
        SecondaryWeapon.InitiateFiring(TargetLayer, _characterUpdateHandler, this);
    }

    /// <summary>
    /// The base version ignores damage; subclasses override it.
    /// </summary>
    public virtual void ReceivedDamage(int damage)
    {}

    /// <summary>
    /// The base version only applies the knockback; damage and firingActor are ignored here.
    /// </summary>
    public virtual void ReceivedDamage(int damage, Vector2 force, Actor firingActor)
    {
        ApplyForce(force);
    }

    public virtual void ApplyForce(Vector2 force)
    {
        // Falls back to a GetComponent lookup when ActorRb is not set yet, for example for a hit
        // before Start has run.
        if (ActorRb == null)
        {
            GetComponent<Rigidbody2D>().AddForce(force);
        }
        else
        {
            ActorRb.AddForce(force);
        }
    }
    #endregion

    #region NodeGraph

    public NodeGraph GetCurrentNodeGraph()
    {
        return currentNodeGraph;
    }

    #endregion
}
