/*
 * Drives an agent's Animator from movement and aggro values that callers push in. Update copies
 * Turn, Acceleration, Thrust and Aggro into matching Animator parameters each frame, feeds the
 * ship parallax when present, and derives Moving and WeaponsReady. Killed and DelayedAttack each
 * store one callback and fire an Animator trigger. OnKilled and OnAttackWarmupComplete later run
 * whichever callback was stored last.
 */
using System;
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Art.Animations;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Managers
{
    public class AgentAnimationManager : MonoBehaviour
    {
        public bool WeaponsReady { get; private set; }

        const string TURN = "Turn";
        const string PARALLAX = "Parallax";
        const string ACCELERATE = "Accelerate";
        const string THRUST = "Thrust";
        const string HIT = "Hit";
        const string AGGRO = "Aggro";
        const string MOVING = "Moving";
        const string KILLED = "Killed";
        const string ATTACKONE = "Attack1";
        const string ATTACKTWO = "Attack2";

        public Transform PrimaryWeapon;
        public Transform SecondaryWeapon;

        public float Turn;
        public float Acceleration;
        public float Thrust;
        public bool Aggro;
        public Animator Animator;
        public ShipParallax Parallax;

        Action _deathCallBack;
        Action _delayedAttack;

        /// <summary>
        /// Holds the names of the Animator's parameters and is filled on the first Update. Float
        /// and bool writes are skipped for names not in it, so controllers without a given
        /// parameter are left untouched.
        /// </summary>
        List<string> parameters;

        public Vector3 TargetPos;

        public void SetMovementProperties(float rotation, float acceleration, float thrust, Vector3 targetPosition)
        {
            Turn = rotation;
            Acceleration = acceleration;
            Thrust = thrust;
            TargetPos = targetPosition;
        }

        void Update()
        {
            if (parameters == null)
            {
                parameters = new List<string>();
                foreach (var p in Animator.parameters)
                {
                    parameters.Add(p.name);
                }
            }

            UpdateFloat(TURN, Turn);
            UpdateFloat(ACCELERATE, Acceleration);
            UpdateFloat(THRUST, Thrust);
            UpdateBool(AGGRO, Aggro);

            if (Parallax != null)
            {
                // The offset is -Turn + Thrust, so Turn 0.5 with Thrust 1 gives 0.5.
                Parallax.SetOffset(-Turn + Thrust);
            }

            UpdateBool(MOVING, Mathf.Abs(Acceleration) > 0f);
            // This is reassigned every frame, so a true set by OnWeaponsReady lasts only until the
            // next Update unless Aggro is true.
            WeaponsReady = Aggro;
        }

        public void TriggerHit()
        {
            Animator.SetTrigger(HIT);
        }

        void UpdateFloat(string parameter, float value)
        {
            if (parameters.Contains(parameter))
            {
                Animator.SetFloat(parameter, value);
            }
        }

        void UpdateBool(string parameter, bool value)
        {
            if (parameters.Contains(parameter))
            {
                Animator.SetBool(parameter, value);
            }
        }

        public void Killed(Action deathCallbackAction)
        {
            _deathCallBack = deathCallbackAction;
            Animator.SetTrigger(KILLED);
        }

        /// <summary>
        /// The stored callback is not cleared, so repeated calls run it again. With no earlier
        /// Killed call, nothing happens.
        /// </summary>
        public void OnKilled()
        {
            if (_deathCallBack != null)
            {
                _deathCallBack();
            }
        }

        public void AttackAnimation(bool isPrimary)
        {
            Animator.SetTrigger(isPrimary ? ATTACKONE : ATTACKTWO);
        }

        /// <summary>
        /// Only one pending attack callback is held, so a second call before the warmup completes
        /// replaces the first.
        /// </summary>
        public void DelayedAttack(bool isPrimary, Action callbackAction)
        {
            _delayedAttack = callbackAction;
            Animator.SetTrigger(isPrimary ? ATTACKONE : ATTACKTWO);
        }

        public void OnAttackWarmupComplete()
        {
            if (_delayedAttack != null)
            {
                _delayedAttack();
            }
        }

        public void OnWeaponsReady()
        {
            WeaponsReady = true;
        }
    }
}
