/*
 * Drives an enemy ship agent: it tracks its hull, picks a combat tactic or an idle passion each
 * frame, turns that choice into a target position and angle, and converts these into thruster
 * inputs that the physics and animation updates consume. Update is the hub: with an opponent it
 * builds an AgentContext, asks GetTactic for the current tactic, fires ranged weapons and routes
 * by node scoring and A*; without one it follows passions across node graphs and regenerates hull.
 * Either way MoveTowardsTarget then sets _targetSpeed, _angularThruster and the lateral flags, and
 * SteerAway may override them to avoid obstacles. Damage leads to HandleDeath, which releases the
 * flock slot, may drop loot and experience, and finally calls Remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using Galdelio.Assets.Code.Galdelio.UI.Enums;
using UnityEngine;
using InjectAttribute = Zenject.InjectAttribute;
using IQualityRepository = Priderel.Core.DataInterfaces.IQualityRepository;

public class AgentController : Actor {
	[Inject] private MetaNodeGraph _metaNodeGraph;
	[Inject] public ITacticService TacticService;
	[Inject] public IUnityTime UnityTime;
	[Inject] public Galdelio.Assets.Code.Galdelio.Utilities.Logging.ILogger _logger;
	[Inject] private ICharacterProgressionService _characterProgressionService;
	[Inject] private ILocomotiveService _playerController;
	[Inject] public IPassionService PassionService;
	[Inject] public ITime Time;
	[Inject] public IWrathLibrary WrathLibrary;
	[Inject] public IQualityRepository QualityRepository;
	[Inject] public ICharacterService CharacterService;
	[Inject] public Galdelio.Assets.Code.Galdelio.Game.Config.IConfiguration Configuration;
	[Inject] private IAgentService _agentService;
	private AgentBehaviour _agentBehaviour;
	[Inject] private IInstantiator _instantiator;

	public bool Despawn { get; private set; }

	[Space(5)]
	[ReadOnly] public float CurrentHull;

	[Header("Health")]
	public float MaxHull = 100f;
	public float RegenerationRate = 20f;

	[Header("Rewards")]
	public int LootStoryletId;

	public AgentTierReward.Type Experience;

	[Header("External Refs")]
	public Galdelio.Assets.Code.Galdelio.Art.Managers.AgentAnimationManager AgentAnimationManager;

	public Galdelio.Assets.Code.Galdelio.Audio.Managers.ActorAudioManager AudioManager;

	/// <summary>
	/// Where the agent steers toward; rewritten each frame by the combat or passion routing before
	/// MoveTowardsTarget reads it.
	/// </summary>
	[ReadOnly] public Vector3 TargetPosition = new Vector3(1000f, 0);
	/// <summary>
	/// Angle error in degrees below which MoveTowardsTarget leaves the angular thruster at 0.
	/// </summary>
	private float TurningDeadzone = 1f;
	/// <summary>
	/// Compared with ThrustCalculate output, which is in distance units, so a side thruster fires
	/// only when the sideways part of the desired vector exceeds 10.
	/// </summary>
	private float LatDeadZone = 10f;

	//Debug Properties
	[Space(20)] [Header("Debug Properties")] [ReadOnly] public Passion CurrentPassion;

	[ReadOnly] public PathFindingNode _passionLocus;
	/// <summary>
	/// Cached closest node; passion routing is recomputed only when the closest node differs from
	/// this.
	/// </summary>
	private PathFindingNode CurrentNearestNode;

	[ReadOnly] public Tactic CurrentTactic;
	[ReadOnly] public List<string> AvailableTactics;
	[ReadOnly] public float TargetAngle;
	/// <summary>
	/// Seconds spent since GetTactic last chose a fresh tactic, checked against Tactic.Timeout.
	/// </summary>
	private float _timeInTactic;
	[ReadOnly] public GameObject CurrentOpponent;

	/// <summary>
	/// When true, MoveTowardsTarget uses the raw offset to the target instead of a MaxSpeed-length
	/// vector, so thrust fades as the agent reaches its final node.
	/// </summary>
	private bool _stopAtNode;
	/// <summary>
	/// One-hit guards: once set, further ram or melee contact is ignored until GetTactic clears
	/// them for a new ram or melee tactic.
	/// </summary>
	private bool hasRammed = false;
	private bool hasMeleeAttacked = false;
	[ReadOnly] public bool TryingToMelee = false;
	[ReadOnly] public bool PreparingToRam;
	[ReadOnly] public bool PreparingToMelee;
	/// <summary>
	/// Records whether this agent is counted in the locomotive service's HostileAgents, so the
	/// counter is changed at most once per entry and exit.
	/// </summary>
	private bool _inAggroPool;

	protected override void Start()
	{
		// Hull starts full and both weapon slots are instantiated from their Equipment before
		// base.Start runs.
		TargetLayer = "Player";
		CurrentHull = MaxHull;
		EquipArmament(true, PrimaryWeapon);
		EquipArmament(false, SecondaryWeapon);
		base.Start();

		// A WrathBehaviour is added at runtime when the prefab lacks one, so the Init call and the
		// GetComponent in the damage overload always find it.
		if (GetComponent<WrathBehaviour>() == null)
		{
			gameObject.AddComponent<WrathBehaviour>();
		}
		GetComponent<WrathBehaviour>().Init(Time, WrathLibrary, _playerController, QualityRepository, CharacterService, Configuration, _gameState);

		var graph = _metaNodeGraph.GetGraphForPoint(transform.position);
		// Falls back to any NodeGraph in the scene when the meta graph has none covering the spawn
		// point.
		if (graph == null) graph = FindObjectOfType<NodeGraph>();
		NodeGraphRegister(graph);

		Dying = false;
	}

	/// <summary>
	/// Stores the behaviour whose GameObject Remove destroys, so this must be called before the
	/// agent can die. The tag is copied so collision and steering checks that read tags treat this
	/// object like its owner.
	/// </summary>
	public void StoreAgentBehaviourReference(AgentBehaviour agentBehaviour)
	{
		_agentBehaviour = agentBehaviour;

		if (agentBehaviour.gameObject != gameObject)
			gameObject.tag = agentBehaviour.gameObject.tag;
	}

	/// <summary>
	/// Hull is clamped at zero, e.g. 15 hull taking 20 damage becomes 0 and triggers HandleDeath;
	/// surviving hits only play hit animation and audio.
	/// </summary>
	public override void ReceivedDamage(int damage)
	{
		float nextHull = CurrentHull - damage;
		if (nextHull < 0)
		{
			nextHull = 0;
		}

		CurrentHull = nextHull;

		if (CurrentHull <= 0)
		{
			HandleDeath();
		}
		else
		{
			if (AgentAnimationManager != null) AgentAnimationManager.TriggerHit();
			if (AudioManager != null) AudioManager.TriggerHit();
		}
	}

	/// <summary>
	/// The firing actor is passed to WrathBehaviour first so it knows who caused the damage, then
	/// the base actor handles the force before hull is reduced and clamped the same way as the
	/// simpler overload.
	/// </summary>
	public override void ReceivedDamage(int damage, Vector2 force, Actor firingActor)
	{
		GetComponent<WrathBehaviour>().TakeDamage(damage, firingActor);
		base.ReceivedDamage(damage, force, firingActor);

		float nextHull = CurrentHull - damage;
		if (nextHull < 0)
			nextHull = 0;
		AgentAnimationManager.TriggerHit();
		CurrentHull = nextHull;
		if (CurrentHull <= 0)
		{
			HandleDeath();
		}
	}

	private void HandleDeath()
	{
		// Dying makes death run once, so a burst of hits cannot award loot or destroy the object
		// twice.
		if (Dying) return;

		Dying = true;
		CurrentTactic = null;

		// Scorched Earth Policy: Destroy these weapons before their parent transform detaches.
		// Otherwise they don't die when the object is Remove()'d. Open to a better solution.
		if (PrimaryWeapon != null)
			Destroy(PrimaryWeapon.gameObject);
		if (SecondaryWeapon != null)
			Destroy(SecondaryWeapon.gameObject);

		// The flock removal call runs for every death because it is the left operand of &&;
		// experience and loot follow only for the last agent in the flock, and only when
		// LootStoryletId is positive.
		if (_agentService.RemoveAgentFromFlockReturnIsLastAgentInFlock(_agentBehaviour) &&
			LootStoryletId > 0)
		{
			// Award Experience
			_characterProgressionService.AwardPlayerExp(AgentTierReward.GetRewardExperience(Experience), true);

			// The loot prefab is loaded by path from Resources and created through the injector so
			// its own dependencies are filled before Init.
			var inst = _instantiator.Instantiate<DiscoveryBehaviour>(Resources.Load("Prefabs/Agents/LootDiscovery") as GameObject);
			inst.transform.position = transform.position;
			inst.Init(LootStoryletId);
		}

		if (AudioManager != null) AudioManager.TriggerDeath();
		// With an animation manager, Remove runs as the Killed callback after the death animation;
		// without one the agent is removed at once.
		if (AgentAnimationManager != null) AgentAnimationManager.Killed(Remove);
		else Remove();
	}

	protected override void Update()
	{
		// Nothing runs before the actor is ready, during death, or while returning to the title
		// screen; this also skips the movement update at the end.
		if (!_actorReady || Dying || _gameState.ReturningToTitleScreen.Value) return;
		AgentAnimationManager.Aggro = CurrentOpponent != null;

		if (CurrentOpponent != null)
		{
			// Ram and melee state is passed to tactic conditions as 0/1 floats from CantRam,
			// SuccessfulRam and the melee equivalents.
			var spoofedContext = new AgentContext
			{
				Agent = gameObject,
				Opponent = CurrentOpponent,
				ClosestAgent = ClosestActor(),
				PercentageHullRemaining = (int)(CurrentHull / MaxHull * 100),
				CantRamAttack = CantRam(),
				HasRammed = SuccessfulRam(),
				CantMeleeAttack = CantMelee(),
				HasMeleeAttacked = SuccessfulMelee(),
				Tags = Tags
			};

			UpdateDistanceToOpponent();
			CurrentTactic = GetTactic(spoofedContext);
			if (CurrentTactic != null)
			{
				if (AgentAnimationManager.WeaponsReady)
				{
					// Ranged fire is held back while a melee or ram sequence is being prepared or
					// attempted.
					if (!TryingToMelee && !PreparingToMelee && !PreparingToRam)
					{
						if (CurrentTactic.WeaponPrimary) WeaponUpdate(true, spoofedContext);
						if (CurrentTactic.WeaponSecondary) WeaponUpdate(false, spoofedContext);
					}
				}

				GetCombatPosition(spoofedContext);
				GetCombatRotation();
			}
		}
		else
		{
			// Out of combat the agent follows passions; Regenerate only runs on this branch.
			if (CurrentPassion != null)
			{
				var complete = CheckPassionCompletion();
				if (!complete)
				{
					// current node changed
					var node = currentNodeGraph.GetClosestNode(transform.position);
					// When the agent crosses into a new closest node, GetPassionPosition
					// recomputes the next waypoint toward the locus.
					if (CurrentNearestNode != node)
					{
						CurrentNearestNode = node;
						GetPassionPosition();
					}
				}
				else
				{
					if (CurrentPassion.DespawnOnFinish)
					{
						// The AgentBehaviour may sit on this object or a parent; it leaves the
						// flock only when Despawn reports success.
						var agent = GetComponent<AgentBehaviour>() ?? GetComponentInParent<AgentBehaviour>();
						if (agent.Despawn()) _agentService.RemoveAgentFromFlockReturnIsLastAgentInFlock(agent);
					}
					// Moves on to the chained passion if one is set, else null so the next frame
					// asks PassionService for a new one; clearing the locus forces a new target
					// node.
					CurrentPassion = CurrentPassion.NextPassion ? CurrentPassion.NextPassion : null;
					_passionLocus = null;
				}
			}
			else
			{
				// No ram or melee fields are set here because passions do not use weapon state.
				var spoofedPassionContext = new AgentContext
				{
					Agent = gameObject,
					Opponent = CurrentOpponent,
					ClosestAgent = ClosestActor(),
					PercentageHullRemaining = (int)(CurrentHull / MaxHull * 100),
					Tags = Tags,
				};

				// clear and select new passion
				CurrentPassion = PassionService.GetForAgent(spoofedPassionContext);

				// determine the target node
				GetPassionPosition();
			}

			Regenerate();
		}

		// Movement runs in every active frame after the tactic or passion step has updated
		// TargetPosition and TargetAngle.
		base.Update();
		MoveTowardsTarget();
	}

	private void UpdateDistanceToOpponent()
	{
		// Only player opponents count toward the aggro pool, and membership follows distance:
		// entering CombatAggroRange adds the agent, leaving it removes it.
		if (CurrentOpponent != null && CurrentOpponent.HasTag(TagName.Player))
		{
			var distance = Vector2.Distance(_trans.position, CurrentOpponent.transform.position);
			AggroPool(distance < Configuration.CombatAggroRange);
		}
	}

	void AggroPool(bool add)
	{
		if (add && _inAggroPool == false)
		{
			_playerController.HostileAgents++;
			_inAggroPool = true;
		}
		else if (!add && _inAggroPool == true)
		{
			_playerController.HostileAgents--;
			_inAggroPool = false;
		}
	}

	void OnDestroy()
	{
		// Gives back this agent's HostileAgents count if it is still pooled against the player
		// when destroyed.
		if (CurrentOpponent != null)
		{
			if (CurrentOpponent.HasTag(TagName.Player) && _inAggroPool)
			{
				_playerController.HostileAgents--;
			}
		}
	}

	private void WeaponUpdate(bool primary, IAgentContext context)
	{
		var weapon = primary ? PrimaryWeapon : SecondaryWeapon;
		// Only ranged weapons fire from here; melee and ram weapons act through MeleeAttack and
		// collisions.
		if (weapon != null && weapon.Category == ArmamentCategory.Ranged)
		{
			if (weapon.TestConditions(context))
			{
				FireWeapon(primary);
			}
		}
	}

	/// <summary>
	/// The attack animation starts only within the weapon's MaximumRange, measured in 2D.
	/// </summary>
	private void MeleeAnimation(Vector3 opponentPosition, Armament weapon, bool isPrimary)
	{
		if (Vector2.Distance(transform.position, opponentPosition) <= weapon.MaximumRange)
		{
			AgentAnimationManager.AttackAnimation(isPrimary);
		}
	}

	/// <summary>
	/// RegenerationRate is a percentage of MaxHull per minute: with rate 20 and MaxHull 100, one
	/// second adds 0.2 × (1/60) × 100 ≈ 0.33 hull, so 20 hull per minute, capped at MaxHull.
	/// </summary>
	public void Regenerate()
	{
		if (CurrentHull < MaxHull)
		{
			CurrentHull += ((RegenerationRate / 100) * (UnityTime.DeltaTime() / 60)) * MaxHull;
			CurrentHull = Mathf.Clamp(CurrentHull, 0, MaxHull);
		}
	}

	/// <summary>
	/// Returns the tactic for this frame and may also replace CurrentTactic with its completion
	/// tactic. A tactic ends when its completion condition is met with no follow-up, or when it
	/// outlives a Timeout other than -1; then a fresh one is drawn from TacticService and all
	/// preparation flags are cleared.
	/// </summary>
	private Tactic GetTactic(AgentContext context)
	{
		_timeInTactic += UnityTime.DeltaTime();

		bool needsNewTactic = false;
		if (CurrentTactic == null)
		{
			needsNewTactic = true;
		}
		else
		{
			// While the pending completion tactic is a ram or melee, the preparing flags stay set
			// every frame, which blocks ranged fire in Update.
			if (CurrentTactic.CompletionTactic != null)
			{
				// Setup the ramming state if the current target tactic involves weapon ramming
				if (CurrentTactic.CompletionTactic.WeaponRamming)
					PreparingToRam = true;
				if (CurrentTactic.CompletionTactic.WeaponMeleeAttacking)
					PreparingToMelee = true;
			}

			if (CurrentTactic.CompletionCondition.IsMet(context))
			{
				if (CurrentTactic.CompletionTactic != null)
				{
					// Chaining to a completion tactic does not reset _timeInTactic, so its timeout
					// counts from when the chain began.
					CurrentTactic = CurrentTactic.CompletionTactic;
					if (CurrentTactic.WeaponRamming)
						hasRammed = false;
					if (CurrentTactic.WeaponMeleeAttacking)
						TryingToMelee = true;
				}
				else
				{
					needsNewTactic = true;
				}
			}

			if (_timeInTactic > CurrentTactic.Timeout && CurrentTactic.Timeout != -1)
			{
				needsNewTactic = true;
			}
		}

		if (needsNewTactic)
		{
			_timeInTactic = 0;
			var nextTactic = TacticService.GetForAgent(context);

			// In the editor the weighted candidate list is shown in the inspector as
			// "weight<tab>name" for debugging.
			if (Application.isEditor)
			{
				if (AvailableTactics == null)
					AvailableTactics = new List<string>();

				AvailableTactics.Clear();
				foreach (var tactic in TacticService.GetAllForAgent(context))
				{
					AvailableTactics.Add(tactic.Weight + "\t" + tactic.Item.Name);
				}
			}

			if (PreparingToMelee)
				PreparingToMelee = false;

			if (TryingToMelee)
				TryingToMelee = false;

			if (PreparingToRam)
				PreparingToRam = false;

			// Reset the attack state if the next tactic's completion tactic involves ramming or melee
			if (nextTactic != null && nextTactic.CompletionTactic != null)
			{
				if (nextTactic.CompletionTactic.WeaponRamming)
					hasRammed = false;
				if (nextTactic.CompletionTactic.WeaponMeleeAttacking)
					hasMeleeAttacked = false;
			}

			return nextTactic;
		}
		else
		{
			return CurrentTactic;
		}
	}

	/// <summary>
	/// Returns the nearest other actor on the current node graph in 2D, or null if there is none;
	/// destroyed entries are collected and pruned after the loop because the list cannot change
	/// during the foreach.
	/// </summary>
	private GameObject ClosestActor()
	{
		var closestDistance = Single.MaxValue;
		GameObject closestActor = null;

		HashSet<Actor> actorsToRemove = new HashSet<Actor>();

		foreach (var item in currentNodeGraph.Actors)
		{
			if (item == null)
			{
				_logger.LogWarning("Removed destroyed actor from nodegraph. Somewhere we're missing removing them.");
				actorsToRemove.Add(item);
				continue;
			}

			if (item.gameObject == null)
			{
				_logger.LogWarning("Removed destroyed actor from nodegraph. Somewhere we're missing removing them.");
				actorsToRemove.Add(item);
				continue;
			}

			if (item.gameObject != gameObject)
			{
				var distance = Vector2.Distance(transform.position, item.transform.position);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestActor = item.gameObject;
				}
			}
		}

		currentNodeGraph.Actors.RemoveAll(x => actorsToRemove.Contains(x));
		return closestActor;
	}

	private void GetCombatRotation()
	{
		// float.MaxValue is the marker MoveTowardsTarget reads as "face the direction of travel";
		// otherwise the agent aims at the opponent.
		if (CurrentTactic.PlayerFacing)
		{
			var targetDir = CurrentOpponent.transform.position - transform.position;
			TargetAngle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;
		}
		else
		{
			TargetAngle = float.MaxValue;
		}
	}

	private void GetCombatPosition(AgentContext agentContext)
	{
        // Ram and melee tactics skip pathfinding and head straight for the opponent at full speed.
        if (CurrentTactic.WeaponRamming || CurrentTactic.WeaponMeleeAttacking ) {
            _stopAtNode = false;
            TargetPosition = agentContext.Opponent.transform.position;

            if (CurrentTactic.WeaponMeleeAttacking)
            {
                if (PrimaryWeapon.Category == ArmamentCategory.Melee)
                {
                    MeleeAnimation(agentContext.Opponent.transform.position, PrimaryWeapon, true);
                }
                else if (SecondaryWeapon.Category == ArmamentCategory.Melee)
                {
                    MeleeAnimation(agentContext.Opponent.transform.position, SecondaryWeapon, false);
                }
            }
            return;
        }

		// A tactic with no node weighting leaves TargetPosition unchanged.
		if (CurrentTactic.NodeWeighting.Count == 0)
			return;

		// Starts at the graph's first child and only replaces it with a node scoring above the
		// best so far, so a node needs a score above 0 to be chosen.
		Vector2 targetNodePosition = currentNodeGraph.transform.GetChild(0).position;
		float targetNodeScoring = 0f;

		foreach (var node in currentNodeGraph.Nodes)
		{
			var score = CurrentTactic.GetNodeScore(new AgentContext
			{
				Agent = node.gameObject,
				Opponent = agentContext.Opponent,
				ClosestAgent = agentContext.ClosestAgent
			});

			if (targetNodeScoring < score)
			{
				targetNodeScoring = score;
				targetNodePosition = node.transform.position;
			}
		}

		var path = AStarPathfinding.FindPath(transform.position, targetNodePosition, CurrentTactic, currentNodeGraph.Nodes.Cast<AStarNode>().ToList(), agentContext);

		if (!path.Any())
		{
			_logger.LogWarning("No pathfinding nodes found for agnent: " + name);
			return;
		}

		// path[0] is the node nearest the agent, so path[1] is the next waypoint; with a single
		// node the agent arrives and eases to a stop there.
		if (path.Count > 1)
		{
			_stopAtNode = false;
			TargetPosition = path[1].transform.position;
		}
		else
		{
			_stopAtNode = true;
			TargetPosition = path[0].transform.position;
		}
	}

	/// <summary>
	/// The locus is passed as Opponent so completion conditions can measure against the target
	/// node; without a locus the passion never counts as complete.
	/// </summary>
	private bool CheckPassionCompletion()
	{
		if (_passionLocus == null) return false;

		var isCompleted = false;

		var spoofedContext = new AgentContext
		{
			Agent = gameObject,
			Opponent = _passionLocus == null ? null : _passionLocus.gameObject,
			ClosestAgent = ClosestActor(),
			PercentageHullRemaining = (int)(CurrentHull / MaxHull * 100),
			Tags = Tags,
		};

		if (CurrentPassion.CompletionCondition.IsMet(spoofedContext))
		{
			isCompleted = true;
		}

		return isCompleted;
	}

	private void GetPassionPosition()
	{
		// A new locus is requested only when none is set; meanwhile the agent heads for its
		// closest node on the current graph.
		if (_passionLocus == null)
		{
			var spoofedContext = new AgentContext
			{
				Agent = gameObject,
				Opponent = _passionLocus == null ? null : _passionLocus.gameObject,
				ClosestAgent = ClosestActor(),
				PercentageHullRemaining = (int)(CurrentHull / MaxHull * 100),
				Tags = Tags,
				CurrentNodeGraph = currentNodeGraph
			};

			_passionLocus = (PathFindingNode)PassionService.GetTargetNode(CurrentPassion, spoofedContext);
			TargetPosition = currentNodeGraph.GetClosestNode(transform.position).transform.position;
		}

		if (_passionLocus == null) return;

		var path = _metaNodeGraph.LongDistancePathFind(
			currentNodeGraph.GetClosestNode(transform.position),
			_passionLocus
		);

		// A path of two or fewer nodes leaves TargetPosition as it was; if the locus belongs to
		// another graph, A* over the meta graph finds the graph route and the agent registers with
		// the next graph on it.
		if (path == null || path.Count <= 2)
		{
			if (_passionLocus.parent != currentNodeGraph)
			{
				var graphToChange = AStarPathfinding.AStar(
					_metaNodeGraph.GetNodes(),
					currentNodeGraph,
					_passionLocus.parent,
					null,
					null
				);

				// With no route between the graphs the agent stays on its own.
				if (graphToChange.Count > 1)
				{
					NodeGraphRegister((NodeGraph)graphToChange[1]);
					TargetPosition = currentNodeGraph.GetClosestNode(transform.position).transform.position;
				}
			}
		}
		else
		{
			TargetPosition = path[1].transform.position;
		}

		// Passion travel always faces the direction of motion.
		TargetAngle = float.MaxValue;
	}

	public virtual void FixedUpdate()
	{
		if (!Dying)
			PhysicsUpdate(UnityTime.FixedDeltaTime());
	}

	/// <summary>
	/// Turns TargetPosition and TargetAngle into thruster inputs: a signed angular thrust, a
	/// forward or backward speed clamped to the thrust limits, and side thrusters. SteerAway runs
	/// after the speed is set so obstacle avoidance can override it.
	/// </summary>
	public void MoveTowardsTarget()
	{
		var desiredVector = (TargetPosition - transform.position);

		if (!_stopAtNode)
		{
			desiredVector = desiredVector.normalized;
			desiredVector *= MaxSpeed;
		}

		Debug.DrawRay(transform.position, desiredVector, Color.yellow);

		if (TargetAngle == Single.MaxValue)
		{
			TargetAngle = Mathf.Atan2(desiredVector.y, desiredVector.x) * Mathf.Rad2Deg;
		}
		// TargetAngle is measured from +x by Atan2 while the ship's nose is its local up, hence
		// the 90 degree offset; e.g. target straight up gives 90 - 90 = 0 against a rotation of 0.
		float angleDiff = Mathf.DeltaAngle(TargetAngle - 90, ActorRb.rotation);
		float angularAmountRequired = Mathf.Abs(angleDiff);
		_angularThruster = angularAmountRequired > TurningDeadzone ? angleDiff < 0 ? -1 : 1 : 0;

		_targetSpeed = ThrustCalculate(desiredVector, new Vector2(0, 1));
		_targetSpeed = Mathf.Clamp(_targetSpeed, -BackwardThrust, ForwardThrust);

		Debug.DrawRay(transform.position, desiredVector.normalized * _targetSpeed, Color.red);

		SteerAway();

		// RIGHT LAT
		float dotToPoint = ThrustCalculate(desiredVector, new Vector2(1, 0));
		_rightLateralOn = dotToPoint > LatDeadZone;

		//LEFT LAT
		dotToPoint = ThrustCalculate(desiredVector, new Vector2(-1, 0));
		_leftLateralOn = dotToPoint > LatDeadZone;
    }

	private void OnDrawGizmosSelected()
	{
		if (ActorRb)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(transform.position, transform.position + (Vector3)ActorRb.velocity);

			Gizmos.color = Color.green;
			Gizmos.DrawLine(transform.position, TargetPosition);
		}
	}

	/// <summary>
	/// Projects the desired vector onto the given ship-local direction: magnitude times the cosine
	/// of the angle between them, zeroed when the cosine is below 0.5 in size, i.e. more than 60
	/// degrees off. E.g. length 10 at 45 degrees gives about 7.07; at 70 degrees gives 0.
	/// </summary>
	private float ThrustCalculate(Vector2 desiredVector, Vector2 direction)
	{
		float vectorMag = desiredVector.magnitude;
		//Rotate the vector to align with the ship
		var a = desiredVector.normalized;
		var b = (transform.rotation * direction).normalized;
		var dotToPoint = Vector2.Dot(a, b);
		if (Mathf.Abs(dotToPoint) < 0.5f)
			dotToPoint = 0;
		vectorMag *= dotToPoint;
		return vectorMag;
	}

	protected override void UpdateAudioAndAnimation()
	{
		if (!_actorReady || _gameState.TitleScreen || _gameState.LoadingGame || _gameState.TimeStopped)
		{
			return;
		}

		// Right lateral wins when both flags are set; speed is sent as a fraction of MaxSpeed.
		int lateralInput = 0;
		if (_leftLateralOn) lateralInput = 1;
		if (_rightLateralOn) lateralInput = -1;

		if (AgentAnimationManager != null)
			AgentAnimationManager.SetMovementProperties(_angularThruster, _targetSpeed / MaxSpeed, lateralInput, TargetPosition);

		if (AudioManager != null)
			AudioManager.SetProperties(_angularThruster, _targetSpeed / MaxSpeed, lateralInput);
	}

	/// <summary>
	/// Unregisters from the node graph and destroys the stored AgentBehaviour's object, which holds
	/// this component when set by StoreAgentBehaviourReference.
	/// </summary>
	public void Remove()
	{
		currentNodeGraph.Unregister(this);
		Destroy(_agentBehaviour.gameObject);
	}

	public void EquipArmament(bool primary, Equipment equipment)
	{
		var parentTransform = primary ? AgentAnimationManager.PrimaryWeapon : AgentAnimationManager.SecondaryWeapon;

		if (equipment == null)
		{
			return;
		}

		// The weapon is created as a child of the animation manager's mount for that slot and then
		// snapped to the mount's position.
		var armament = _instantiator.Instantiate<Armament>(parentTransform.transform, equipment.GameObject);
		if (armament == null)
		{
			_logger.LogError("Armament componet not found on Equipment prefab");
		}

		if (primary)
		{
			PrimaryWeapon = armament;
		}
		else
		{
			SecondaryWeapon = armament;
		}

		var oldpos = parentTransform.transform.position;
		armament.transform.position = new Vector3(oldpos.x, oldpos.y, oldpos.z);
	}

	/// <summary>
	/// Looks for non-agent, non-player colliders within max(speed, 100) units. The first obstacle
	/// within the forward cone, or hit by a ray 30 degrees off the nose toward its side, stops
	/// forward thrust and turns the ship away from it. The nine blue rays are only a debug view of
	/// the radius.
	/// </summary>
	public void SteerAway()
	{
		float steerRange = ActorRb.velocity.magnitude;
		steerRange = Mathf.Max(steerRange, 100f);
		// Zero cast distance makes this a plain overlap query at the agent's position.
		var hits = Physics2D.CircleCastAll(transform.position, steerRange, transform.rotation * Vector2.up, 0);
		for (int x = -1; x < 2; x++)
		{
			for (int y = -1; y < 2; y++)
			{
				Vector2 dir = new Vector3(x, y, 0).normalized;
				Vector2 cast = dir * steerRange;
				Debug.DrawRay(transform.position, cast, Color.blue * .5f);
			}
		}

		Vector3 forward = (transform.rotation * Vector2.up);
		// forwardRight is forward turned 90 degrees; the sign of a dot product with it tells which
		// side of the hull a point lies on.
		Vector3 forwardRight = new Vector3(-forward.normalized.y, forward.normalized.x);
		var hasSlowed = false;
		foreach (var collision in hits)
		{

			if (!hasSlowed &&
			collision.collider.gameObject != gameObject &&
			collision.collider.gameObject.tag != "Agent" &&
			collision.collider.gameObject.tag != "Player")
			{

				float critialAvoidanceAngle = 30f;
				float angle = Vector3.Dot(forward.normalized, ((Vector3)(collision.point) - transform.position).normalized);
				bool validHit = false;
				Vector2 hPoint = collision.point;
				// With a 30 degree setting this threshold is dot > 0.667, so hits roughly within
				// 48 degrees of the nose count directly.
				if (angle > (1 - critialAvoidanceAngle / 90f))
				{
					validHit = true;
				}
				else
				{
					// attempt calcuate the line based on hull length
					var forwardHull = Vector3.Dot(forwardRight, (transform.position - (Vector3)collision.point).normalized) > 0;
					var normalDirection = (Vector2)(Quaternion.Euler(0, 0, forwardHull ? -critialAvoidanceAngle : critialAvoidanceAngle) * forward);
					Debug.DrawRay(transform.position, normalDirection * steerRange);
					var hit = Physics2D.RaycastAll(transform.position, normalDirection, steerRange).FirstOrDefault(x=>x.transform == collision.transform);
					if (hit.collider != null)
					{
						validHit = true;
						hPoint = hit.point;
					}
				}

				if (validHit)
				{
					Debug.DrawLine(transform.position, hPoint, Color.green);

					var forwardHull = Vector3.Dot(forwardRight, (transform.position - (Vector3)hPoint).normalized) > 0;
					Debug.DrawRay(transform.position, transform.rotation * new Vector3(forwardHull ? -1000 : 1000, 0, 0), Color.cyan);
					_angularThruster = forwardHull ? -1 : 1;
					_targetSpeed = 0;
					hasSlowed = true;
				}
			}

		}
	}

	/// <summary>
	/// Applies a melee hit at most once per melee attempt; hasMeleeAttacked is set before the actor
	/// lookup, and the primary weapon is used when it is melee, otherwise the secondary.
	/// </summary>
	public void MeleeAttack(Collider2D coll)
	{
		if (CurrentTactic == null) return;
		if (CurrentTactic.WeaponMeleeAttacking)
            if (!hasMeleeAttacked)
            if ((PrimaryWeapon.Category == ArmamentCategory.Melee || (SecondaryWeapon != null && SecondaryWeapon.Category == ArmamentCategory.Melee)))
            {
            hasMeleeAttacked = true;
            // Player colliders sit below the Actor in the hierarchy, so the player's Actor is
            // found in a parent.
            var actor = coll.HasTag(TagName.Player) ? coll.GetComponentInParent<Actor>() : coll.GetComponent<Actor>();
            if (actor != null)
            {
                if (PrimaryWeapon.Category == ArmamentCategory.Melee)
                {
                    PrimaryWeapon.SuccessfulMelee(actor);
                }
                else if (SecondaryWeapon.Category == ArmamentCategory.Melee)
                {
                    SecondaryWeapon.SuccessfulMelee(actor);
                }
            }
            }
            }

	private void OnCollisionEnter2D(Collision2D collision)
	{
		var coll = collision.collider;
		if (coll == null) return;
		if (CurrentTactic == null) return;

		// if player & in ramming tactic
		if (CurrentTactic.WeaponRamming)
			if (!hasRammed)
                if ((PrimaryWeapon.Category == ArmamentCategory.Ramming || (SecondaryWeapon != null && SecondaryWeapon.Category == ArmamentCategory.Ramming)))
                {
                    if (coll.tag == "Player" || coll.tag == "Agent")
                    {
                        var forward = (coll.transform.position - transform.position).normalized;
                        // A ram counts only when the other body lies within 90 degrees of this
                        // ship's nose.
                        if (Vector3.Dot(forward, transform.up) > 0)
                        {
                            Debug.Log("Rammed opponent!");

                            hasRammed = true;
                            var actor = coll.tag == "Player" ? coll.GetComponentInParent<Actor>() : coll.GetComponent<Actor>();
                            if (actor != null)
                            {
                                if (PrimaryWeapon.Category == ArmamentCategory.Ramming)
                                {
                                    PrimaryWeapon.SuccessfulRamming(actor);
                                }
                                else if (SecondaryWeapon.Category == ArmamentCategory.Ramming)
                                {
                                    SecondaryWeapon.SuccessfulRamming(actor);
                                }
                            }
                        }
                    }
                }
	}

	public void SetOpponent(GameObject target)
	{
		// Switching off a player target takes the agent out of the aggro pool; clearing
		// CurrentTactic makes the next Update draw a tactic for the new opponent.
		if (_gameState.ReturningToTitleScreen.Value) return;
		if (CurrentOpponent != null)
		{
			if (CurrentOpponent.HasTag(TagName.Player) && !target.HasTag(TagName.Player))
			{ //handle transition from player target to not player target
				if (_inAggroPool == true)
				{
					_playerController.HostileAgents--;
					_inAggroPool = false;
				}
			}
		}
		CurrentOpponent = target;
		CurrentTactic = null;
	}

	public int GetHullPercent()
	{
		// Truncates toward zero, e.g. 33.9 percent gives 33.
		return (int)(CurrentHull / MaxHull * 100);
	}

	/// <summary>
	/// Returns 1 or 0 as a float for AgentContext.CantRamAttack: 1 when the ramming weapon found is
	/// cooling down, or when a primary exists and neither slot holds a ramming weapon.
	/// </summary>
	public float CantRam()
	{
		float returnBool = 0;
		if (PrimaryWeapon != null)
		{
			if (PrimaryWeapon.Category == ArmamentCategory.Ramming)
			{
				if (PrimaryWeapon.WeaponCoolingdown)
					returnBool = 1;
			}
			else if (SecondaryWeapon != null)
			{
				if (SecondaryWeapon.Category != ArmamentCategory.Ramming)
					returnBool = 1;
			}
			else
			{
				returnBool = 1;
			}
		}
		if (SecondaryWeapon == null) return returnBool;
		if (SecondaryWeapon.Category != ArmamentCategory.Ramming) return returnBool;
		if (SecondaryWeapon.WeaponCoolingdown)
			returnBool = 1;
		return returnBool;
	}

	public float SuccessfulRam()
	{
		return hasRammed ? 1 : 0;
	}

	public float SuccessfulMelee()
	{
		return hasMeleeAttacked ? 1 : 0;
	}

	public override void FireWeapon(bool primary)
	{
		if (primary && !PrimaryWeapon.WeaponCoolingdown)
		{
            // With a warmup animation the weapon is marked cooling down right away so later frames
            // do not queue another shot, and the shot fires from the animation callback.
            if (PrimaryWeapon.HasWarmupAnimation)
            {
                PrimaryWeapon.WeaponCoolingdown = true;
                AgentAnimationManager.DelayedAttack(true, FirePrimary);
            }
            else
            {
            FirePrimary();
            }
		}
		else if (!primary && !SecondaryWeapon.WeaponCoolingdown)
		{
            if (SecondaryWeapon.HasWarmupAnimation)
            {
		    	SecondaryWeapon.WeaponCoolingdown = true;
                AgentAnimationManager.DelayedAttack(false, FireSecondary);
		    }
            else
            {
		    FireSecondary();
            }
		}
	}

	/// <summary>
	/// Same rules as CantRam, applied to melee weapons, for AgentContext.CantMeleeAttack.
	/// </summary>
	public float CantMelee()
	{
		float returnBool = 0;
		if (PrimaryWeapon != null)
		{
			if (PrimaryWeapon.Category == ArmamentCategory.Melee)
			{
				if (PrimaryWeapon.WeaponCoolingdown)
					returnBool = 1;
			}
			else if (SecondaryWeapon != null)
			{
				if (SecondaryWeapon.Category != ArmamentCategory.Melee)
					returnBool = 1;
			}
			else
			{
				returnBool = 1;
			}
		}
		if (SecondaryWeapon == null) return returnBool;
		if (SecondaryWeapon.Category != ArmamentCategory.Melee) return returnBool;
		if (SecondaryWeapon.WeaponCoolingdown)
			returnBool = 1;
		return returnBool;
	}
}
