namespace Galdelio.Assets.Code.Galdelio.Game.PlayerInput
{
    using System.Collections.Generic;
    using System.Linq;
    using Rewired;
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// IPlayerInput over Rewired's player 0: a ControlOption's value is the action of the same id.
    /// </summary>
    public class RewiredPlayerInput : IPlayerInput
    {
        /// <summary>
        /// Looked up on each use, so a reset of Rewired's players is followed.
        /// </summary>
        private static Player Player => ReInput.players.GetPlayer(0);

        /// <summary>
        /// Every control with input, each frame.
        /// </summary>
        public IObservable<ControlVelocity> WhenUpdate => EachFrame(x => GetInput(x));
        public IObservable<ControlVelocity> WhenKeyDown => EachFrame(x => Player.GetButtonDown((int)x));
        public IObservable<ControlVelocity> WhenKeyUp => EachFrame(x => Player.GetButtonUp((int)x));

        public IEnumerable<ControlVelocity> GetAll()
        {
            return Options().Select(GetInput);
        }

        /// <summary>
        /// Axes give their value (-1 to 1), buttons 1 while held and 0 otherwise.
        /// </summary>
        public ControlVelocity GetInput(ControlOption option)
        {
            var velocity = option.IsAxis() ? Player.GetAxis((int)option) : (Player.GetButton((int)option) ? 1f : 0f);
            return new ControlVelocity(option, velocity, Time.deltaTime);
        }

        /// <summary>
        /// The name of the first element bound to the action, or the option's name when none is.
        /// </summary>
        public string ReturnReadableKeyname(ControlOption key)
        {
            var map = Player.controllers.maps.GetFirstElementMapWithAction((int)key, true);
            return map == null ? key.ToString() : map.elementIdentifierName;
        }

        /// <summary>
        /// The input of each option passing the test, checked every frame.
        /// </summary>
        private IObservable<ControlVelocity> EachFrame(System.Func<ControlOption, bool> test)
        {
            var streams = Options()
                .Select(x => Observable.EveryUpdate().Where(_ => test(x)).Select(_ => GetInput(x)))
                .ToArray();
            return streams[0].Merge(streams.Skip(1).ToArray());
        }

        private static IEnumerable<ControlOption> Options()
        {
            return ControlOptionExtensions.AsEnumerable();
        }
    }
}
