/*
 * Fires a weapon for an actor. InitiateFiring stores the target layer name, the heat handler and
 * the shooter, then FireArmament adds heat, spawns one or more projectiles and starts a cooldown
 * coroutine that clears WeaponCoolingdown when it ends. Ramming and melee hits spawn nothing: they
 * apply Damage straight to the target and still start the cooldown. All projectiles in one volley
 * share a single target, looked up once through the projectile service. TestConditions checks the
 * AI conditions as if the spawn point were the agent.
 */
using System.Collections;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Audio.Monobehaviors;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Galdelio.Assets.Code.Galdelio.Game.Weapons
{
    public class Armament : Equipment
    {
        [Inject] private IUnityTime _unityTime;
        [Inject] private IGameState _gameState;
        [Space(10)] public ArmamentCategory Category;
        [Inject] private IProjectileService _projectileService;
        public float Cooldown;
        public int HeatIncrease;
        public int Damage;
        private const int _constMaxRange = 1000;
        [Range(1, 50)] public int NumberOfProjectiles;
        private float _weaponRange;
        private ICharacterUpdateHandler _characterUpdateHandler;
        [Space(20)]
        [Header("If left at 0, the Range will default to the edge of the screen")]
        [Header("On a Melee weapon this refers to distance from target a swipe attack will take place")]
        [Range(50, _constMaxRange)] public int MaximumRange;

        public RandomClip Audio;
        public MonoBehaviour Projectile;
        public Transform ProjectileSpawnPoint;

        private string _targetLayer = string.Empty;
        private Actor _firingActor;
        
        private ProjectileTarget currentTarget;
        public Test[] AgentConditions;

        public bool WeaponCoolingdown { get; set; }
        
        public bool HasWarmupAnimation;

        public void InitiateFiring(string targetLayerName, ICharacterUpdateHandler charHandler, Actor firingActor)
        {
            // Set before anything else so callers see the weapon as busy at once; only the
            // cooldown coroutine clears it.
            WeaponCoolingdown = true;
            _targetLayer = targetLayerName;
            _characterUpdateHandler = charHandler;
            _firingActor = firingActor;
            FireArmament();
        }

        public void FireArmament()
        {
            // Relies on _targetLayer and _characterUpdateHandler from InitiateFiring, so calling
            // FireArmament directly reuses whatever the last InitiateFiring stored.
            ShouldHeatIncrease();
            SpawnProjectile();
            StartCoroutine(WeaponCooldown());
        }

        public void SuccessfulRamming(Actor target)
        {
            StartCoroutine(WeaponCooldown());
            target.ReceivedDamage(Damage);
        }
        
        public void SuccessfulMelee(Actor target)
        {
            StartCoroutine(WeaponCooldown());
            target.ReceivedDamage(Damage);
        }

        public void SpawnProjectile()
        {
            // Cleared so the first projectile of this volley looks up a fresh target and the rest
            // reuse it.
            currentTarget = null;
            if (Audio != null)
            {
                Audio.PlayRandom(1f);
            }

            // A volley gives each shot a random angle within 20 degrees either way and a speed
            // offset within 50 either way; a single shot goes straight at base speed.
            if (NumberOfProjectiles > 1)
            {
                for (var i = 0; i < NumberOfProjectiles; i++)
                {
                    SetupProjectile(Random.Range(-20f, 20f), Random.Range(-50f, 50f));
                }
                return;
            }
            SetupProjectile(0, 0);
        }

        private void ShouldHeatIncrease()
        {
            // Heat only builds when the target layer name is exactly "Agent".
            if (_targetLayer == "Agent")
            {
                _characterUpdateHandler.HeatIncrease(HeatIncrease);
            }
        }

        public void SetupProjectile(float pointInArc, float speedDiff)
        {
            // Final heading adds the weapon's z angle, the prefab's own z angle and the spread;
            // e.g. weapon at 90, prefab at 0 and spread -5 gives 85.
            var eulerRotation = new Vector3(0, 0, transform.eulerAngles.z + Projectile.gameObject.transform.eulerAngles.z + pointInArc);
            var projectile = Instantiate(Projectile.gameObject,
                ProjectileSpawnPoint.position,
                transform.rotation);

            projectile.transform.eulerAngles = eulerRotation;

            var proj = projectile.GetComponent<global::Galdelio.Assets.Code.Galdelio.Game.Weapons.Projectile>();

            if (currentTarget == null)
            {
                // Uses the first projectile's Arcing and transform; if no valid target comes back,
                // currentTarget stays null and the next projectile asks again.
                currentTarget = _projectileService.ReturnValidTarget(_targetLayer, MaximumRange, proj.Arcing, proj.transform);
            }
            
            proj.InitFire(MaximumRange, Damage, speedDiff, currentTarget, _projectileService, _gameState, _unityTime, _firingActor);
        }

        IEnumerator WeaponCooldown()
        {
            var cooldown = 0f;
            // Time only accumulates while game time runs, so stopped time pauses the cooldown;
            // e.g. a Cooldown of 0.5 at 60 fps ends after about 30 unpaused frames. Setting
            // WeaponCoolingdown false elsewhere ends the loop early.
            while(WeaponCoolingdown == true)
            {
                if (!_gameState.TimeStopped)
                {
                    if (cooldown >= Cooldown)
                    {
                        break;
                    }
                    cooldown += UnityEngine.Time.deltaTime;
                }
                yield return null;
            }
            WeaponCoolingdown = false;
            StopCoroutine(WeaponCooldown());
        }

        public bool TestConditions(IAgentContext agentContext)
        {
            var results = true;
                        
            var originalAgent = agentContext.Agent;
            // The context's agent is swapped to the spawn point so the conditions are judged from
            // where shots leave, then restored below. Every condition is evaluated even after one
            // fails, and an empty list gives true.
            agentContext.Agent = ProjectileSpawnPoint.gameObject;
            
            foreach (var agentCondition in AgentConditions) {
                if (!agentCondition.IsMet(agentContext)) 
                {
                    results = false;
                }
            }

            //revert
            agentContext.Agent = originalAgent;
            
            return results;
        }
    }
}
