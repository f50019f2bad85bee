/*
 * Mirrors the player ship's turn, acceleration, thrust and armed state into Animator parameters
 * every frame, and shifts the ship parallax by -Turn + Thrust. Heat damage is shown through paired
 * on and off triggers. WeaponsReady becomes true only when OnWeaponsReady is called and is never
 * reset here.
 */
using Galdelio.Assets.Code.Galdelio.Art.Animations;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Managers
{
    public class PlayerAnimationManager : MonoBehaviour
    {
        public bool WeaponsReady { get; private set; }

        const string TURN = "Turn";
        const string PARALLAX = "Parallax";
        const string ACCELERATE = "Accelerate";
        const string THRUST = "Thrust";
        const string ARMED = "Armed";
        const string HEAT_ON = "HeatDamageOn";
        const string HEAT_OFF = "HeatDamageOff";

        public Transform PrimaryWeapon;
        public Transform SecondaryWeapon;

        public float Turn;
        public float Acceleration;
        public float Thrust;
        public bool Armed;
        public Animator Animator;

        public ShipParallax Parallax;

        /// <summary>
        /// Records which heat trigger was sent last. It starts false, so a first call with false
        /// sends nothing.
        /// </summary>
        bool _showingHeatDamage;

        public void SetProperties(float rotation, float acelleration, float thrust)
        {
            Turn = rotation;
            Acceleration = acelleration;
            Thrust = thrust;
        }

        void Update()
        {
            Animator.SetFloat(TURN, Turn);
            Animator.SetFloat(ACCELERATE, Acceleration);
            Animator.SetFloat(THRUST, Thrust);
            Animator.SetBool(ARMED, Armed);
            Parallax.SetOffset(-Turn + Thrust);
        }

        /// <summary>
        /// A trigger fires only when the state changes, and repeated calls with the same value do
        /// nothing, so HeatDamageOn and HeatDamageOff always alternate.
        /// </summary>
        public void SetHeatDamageAnim(bool takingHeatDamage)
        {
            if (!_showingHeatDamage && takingHeatDamage)
            {
                _showingHeatDamage = true;
                Animator.SetTrigger(HEAT_ON);
            }
            else if (_showingHeatDamage && !takingHeatDamage)
            {
                _showingHeatDamage = false;
                Animator.SetTrigger(HEAT_OFF);
            }
        }

        public void OnWeaponsReady()
        {
            WeaponsReady = true;
        }
    }
}
