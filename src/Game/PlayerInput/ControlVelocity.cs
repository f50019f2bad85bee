/*
 * Holds one control's velocity reading together with the frame's delta time.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.PlayerInput
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ControlVelocity
    {
        public ControlVelocity(ControlOption option, float velocity, float deltaTime) {
            Option = option;
            Velocity = velocity;
            DeltaTime = deltaTime;
        }

        public ControlOption Option { get; set; }
        public float Velocity { get; set; }
        public float DeltaTime { get; set; }

        /// <summary>
        /// Lets callers write if (reading): it is true only when Velocity is not approximately
        /// zero, so tiny float noise around 0 counts as false.
        /// </summary>
        public static implicit operator bool(ControlVelocity controlVelocity) {
            return !Mathf.Approximately(controlVelocity.Velocity, 0f);
        }

        /// <summary>
        /// The pair keeps the option and the velocity only; DeltaTime is left out.
        /// </summary>
        public KeyValuePair<ControlOption, float> AsKeyValuePair() {
            return new KeyValuePair<ControlOption, float>(Option, Velocity);
        }
    }
}
