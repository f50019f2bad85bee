/*
 * Moves a fired projectile and ends it on impact or at the end of its range. InitFire stores the
 * services, damage, range, start position and any target, then Fire sets the velocity and starts a
 * coroutine that triggers a miss once the distance travelled reaches the range. While game time
 * runs and a target exists, FixedUpdate steers toward it on each physics step. A hit or a miss
 * stops movement, plays an optional effect, and destroys the object when that effect completes, or
 * at once if none is set.
 */
using System.Collections;
using Galdelio.Assets.Code.Galdelio.Art.Animations;
using Galdelio.Assets.Code.Galdelio.Art.Interactions;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Weapons
{
    public class Projectile : MonoBehaviour
    {
        private const int BASE_KNOCKBACK = 30;
        private const float ROTATE_SPEED = 3f;
        private const int ROTATE_LIMIT = 10;
        private Rigidbody2D _rigidBody;
        public float Speed;
        
        [Range(0, 100)]
        public int Knockback;
        [Header("Percentage to Arc toward potential target")]
        [Range(0, 100)]
        public float Arcing;
        [Header("Gameobjects")]
        public GameObject Bullet;
        public Collider2D ProjectileCollider;
        public VFXTrigger Hit;
        public VFXTrigger Miss;
        
        private IGameState _gameState;
        private IUnityTime _unityTime;
        private IProjectileService _projectileService;

        private Vector3 _startPosition;
        private int _projectileRange;
        private int _damage;
        private float _speedDiff;
        private float _arcAngle;
        private Transform _target;
        private int _rotateCounter;
        private Actor _firingActor;
        private bool _shouldNoLongerMove;

        /// <summary>
        /// InitFire reads _rigidBody, so a Rigidbody2D must sit on this same object.
        /// </summary>
        private void Awake()
        {
            if(_rigidBody == null)
            {
                _rigidBody = this.GetComponent<Rigidbody2D>();
            }
        }

        public void InitFire(int range, int damage, float speedDiff, ProjectileTarget projTarget, IProjectileService projectileService, IGameState gamestate, IUnityTime unityTime, Actor firingActor)
        {
            _firingActor = firingActor;
            _gameState = gamestate;
            _unityTime = unityTime;
            _projectileService = projectileService;
            _damage = damage;
            _speedDiff = speedDiff;
            // Measured against by CheckRangeHasntExceeded to decide when the shot has flown its
            // range.
            _startPosition = _rigidBody.position;
            _projectileRange = range;
            
            // With no target, _target stays null, so FixedUpdate never steers and the shot flies
            // straight.
            if (projTarget != null)
            {
                _target = projTarget.Trans;
                _arcAngle = projTarget.Angle;
                _rotateCounter = 0;
            }

            Fire();
        }

        public void Fire()
        {
            if (_target != null)
            {
                _arcAngle = _projectileService.GetUpdatedRotation(Arcing, transform, _target);
            }
            
            // Velocity follows the local up axis at Speed plus the per-shot offset; e.g. Speed 300
            // and offset -20 gives 280.
            _rigidBody.velocity = transform.rotation * new Vector3(0, (Speed + _speedDiff));
            StartCoroutine(CheckRangeHasntExceeded());
        }

        private void FixedUpdate()
        {
            if(_shouldNoLongerMove)
            {
                return;
            }
            
            if(!_gameState.TimeStopped)
            {
                if (_target == null)
                {
                    return;
                }

                // Below 100, Arcing holds for the first 10 physics steps, then drops by 1 per step
                // to a floor of 0, so homing fades. At 100 or more it stays full until the target
                // is within 30 units, then drops to 99 so the fade begins.
                if (Arcing < 100)
                {
                    if (_rotateCounter >= ROTATE_LIMIT)
                    {
                        Arcing = Arcing <= 0 ? 0 : Arcing - 1;
                    }
                    else
                    {
                        _rotateCounter = _rotateCounter + 1;
                    }
                }

                else if (Vector3.Distance(transform.position, _target.position) < BASE_KNOCKBACK)
                {
                    Arcing = 99;
                }

                Rotate();
                // Recomputed after rotating so movement follows the new heading.
                _rigidBody.velocity = transform.rotation * new Vector3(0, (Speed + _speedDiff));
            }

        }

        private void Rotate()
        {
            // The Slerp fraction is deltaTime times 3; e.g. with 0.02 s steps, each step turns 6%
            // of the remaining angle.
            _arcAngle = _projectileService.GetUpdatedRotation(Arcing, transform, _target);
            var goalRotation = Quaternion.AngleAxis(_arcAngle, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, goalRotation, _unityTime.DeltaTime() * ROTATE_SPEED);
        }

        private void OnTriggerEnter2D(Collider2D coll)
        {
            // Other triggers and scene-root objects pass through with no effect.
            if(coll.isTrigger)
            {
                return;
            }
            
            if (coll.HasTag(TagName.SceneRootObject))
            {
                return;
            }
            
            if (coll.HasTag(TagName.Agent))
            {
                // Knockback pushes along the projectile's up direction with magnitude 30 times
                // Knockback; e.g. Knockback 5 gives 150, and 0 gives none.
                coll.GetComponent<Actor>().ReceivedDamage(_damage, transform.up * (Knockback == 0 ? 0 : BASE_KNOCKBACK * Knockback), _firingActor);
            }
            
            if (coll.HasTag(TagName.Player))
            {
                // Players are resolved through GetComponentInParent, agents through the collider's
                // own object.
                coll.GetComponentInParent<Actor>().ReceivedDamage(_damage, transform.up * (Knockback == 0 ? 0 : BASE_KNOCKBACK * Knockback), _firingActor);
            }

            if(coll.HasTag(TagName.DestuctableTerrain))
            {
                var terrain = coll.GetComponent<DestructableTerrain>();
                if(terrain != null)
                {
                    terrain.BlowUp();
                }
            }

            // Anything not tagged Projectile ends the shot, including terrain and damaged actors;
            // projectiles pass through each other.
            if(!coll.HasTag(TagName.Projectile))
            {
                TriggerHit();
            }
        }

        public IEnumerator CheckRangeHasntExceeded()
        {
            // Polled once per frame. After StopMovement the velocity is zero, so the distance
            // stops growing.
            while (Vector2.Distance(_startPosition, _rigidBody.position) < _projectileRange)
            {
                yield return null;
            }
            TriggerMiss();
        }

        private void StopMovement()
        {
            // The flag halts steering in FixedUpdate, and removing the collider stops further
            // trigger callbacks while the effect plays.
            _shouldNoLongerMove = true;
            _rigidBody.velocity = Vector2.zero;
            _rigidBody.collisionDetectionMode = CollisionDetectionMode2D.None;
            Bullet.SetActive(false);
            if (ProjectileCollider != null)
            {
                Destroy(ProjectileCollider);
            }
        }

        private void TriggerHit()
        {
            StopMovement();

            if (Hit == null)
            {
                Destroy(gameObject);
                return;
            }

            // Destruction waits for the effect's completion callback.
            Hit.OnCompleted = () =>
            {
                Destroy(gameObject);
            };
            Hit.Trigger();

        }

        private void TriggerMiss ()
        {
            StopMovement();

            if (Miss == null)
            {
                Destroy(gameObject);
                return;
            }

            Miss.OnCompleted = () =>
            {
                Destroy(gameObject);
            };
            Miss.Trigger();

        }
    }
}
