/*
 * Reacts to 2D collisions according to the other collider's physics material name: Soft, Medium or
 * Hard surface. It plays an impact animation and, for the player-tagged object, takes hull from
 * the current character depending on the player's momentum. Damage is BaseDamage times the Some or
 * Lots modifier from configuration. Each counted collision sets RecentlyDamaged through a
 * coroutine, and further collisions are ignored until CooldownBetweenDamage seconds of unstopped
 * game time pass. Hard impacts on the player also shake the camera.
 */
using Galdelio.Assets.Code.Galdelio.Art.Animations;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using System.Collections;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.Player.Behaviours
{
    public class CollisionBehaviour : MonoBehaviour
    {
        [Inject] private ILocomotiveService _player;
        [Inject] private IGameState _gameState;
        [Inject] private ICharacterService _characterService;
        [Inject] private global::Priderel.Core.Provider.IWellKnownQualityProvider _wellKnownQualityProvider;
        [Inject] private IConfiguration _config;
        [Inject] private PlayerCamera _camera;
        public TriggerSoundAndAnimation Animation;

        /// <summary>
        /// Compared exactly with sharedMaterial.name. A material with any other name still starts
        /// the cooldown but has no other effect.
        /// </summary>
        private const string SOFT = "Soft Surface";
        private const string MEDIUM = "Medium Surface";
        private const string HARD = "Hard Surface";

        private bool IsPlayer => this.HasTag(TagName.Player);
        private bool RecentlyDamaged = false;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            //Only register collisions if they have valid material
            if (collision.collider.sharedMaterial != null && RecentlyDamaged == false)
            {
                // With no contacts, FirstOrDefault gives a default ContactPoint whose point is
                // zero.
                var firstContactPoint = collision.contacts.FirstOrDefault();
                // The cooldown starts before the surface is checked, so it runs for any collision
                // with a material, on player and non-player objects alike.
                StartCoroutine(RecentlyCollided());
                if (collision.collider.sharedMaterial.name == SOFT)
                {
                    SoftCollision(firstContactPoint.point);
                }
                if (collision.collider.sharedMaterial.name == MEDIUM)
                {
                    MediumCollision(firstContactPoint.point);
                }
                if (collision.collider.sharedMaterial.name == HARD)
                {
                    HardCollision(firstContactPoint.point);
                }
            }
        }
        private void PlayAnimation(Vector2 pos, bool hardImpact)
        {
            // The animation plays for every object with 1 for hard impacts and 0.35 otherwise.
            // Only the camera shake below is limited to the player.
            Animation.PlayAtLocation(pos, (hardImpact) ? 1f : 0.35f);
            if (!IsPlayer)
                return;
            if (hardImpact)
            {
                _camera.ShakeCamera(15.0f, 0.35f);
            }
        }
        private void SoftCollision(Vector2 pointOfImpact)
        {
            //Player takes damage if going fast.
            
            if (!IsPlayer)
            {
                PlayAnimation(pointOfImpact, false);
                return;
            }
            // At Slow or Medium momentum a soft hit does nothing to the player, not even an
            // animation.
            if (_player.PlayerMomentum == PlayerMomentum.Fast)
            {
                SomeDamage();
                PlayAnimation(pointOfImpact, false);
            }
        }
        private void MediumCollision(Vector2 pointOfImpact)
        {
            //If not the player, always play animation
            if (!IsPlayer)
            { 
                PlayAnimation(pointOfImpact, false);
                return;
            }


            // Slow momentum on a medium surface gives the player neither damage nor animation.
            switch (_player.PlayerMomentum)
            {
                case PlayerMomentum.Medium:
                    SomeDamage();
                    PlayAnimation(pointOfImpact, false);
                    break;
                case PlayerMomentum.Fast:
                    LotsOfDamage();
                    PlayAnimation(pointOfImpact, true);
                    break;
                default:
                    break;
            }
        }

        private void HardCollision(Vector2 pointOfImpact)
        {
            //If not the player, always play animation
            if (!IsPlayer)
            {
                PlayAnimation(pointOfImpact, true);
                return;
            }

            // Every momentum damages the player on a hard surface, and only Slow plays the light
            // animation.
            switch (_player.PlayerMomentum)
            {
                case PlayerMomentum.Slow:
                    SomeDamage();
                    PlayAnimation(pointOfImpact, false);
                    break;
                case PlayerMomentum.Medium:
                    LotsOfDamage();
                    PlayAnimation(pointOfImpact, true);
                    break;
                case PlayerMomentum.Fast:
                    LotsOfDamage();
                    PlayAnimation(pointOfImpact, true);
                    break;
                default:
                    break;
            }
        }

        private void SomeDamage()
        {
            // With no current character nothing is taken, but the caller still plays the
            // animation.
            if (_characterService.CurrentCharacter == null)
                return;
            // Applied as a negative change to Hull, e.g. BaseDamage 10 and SomeDamageModifier 2
            // take 20.
            var amount = _config.BaseDamage * _config.SomeDamageModifier;
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), amount * -1);
        }

        private void LotsOfDamage()
        {
            if (_characterService.CurrentCharacter == null)
                return;
            var amount = _config.BaseDamage * _config.LotsDamageModifier;
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), amount * -1);
        }
        
        private IEnumerator RecentlyCollided()
        {
            RecentlyDamaged = true;
            float currentTime = 0;
            // Time only counts while game time is not stopped, so a pause lengthens the cooldown.
            while (currentTime < _config.CooldownBetweenDamage)
            {
                if(_gameState.TimeStopped == false)
                    currentTime += UnityEngine.Time.deltaTime;
                yield return Yielders.FixedUpdate;
            }
            RecentlyDamaged = false;
        }
        
    }
}
