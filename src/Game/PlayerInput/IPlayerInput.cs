/*
 * Defines player controls as ControlOption values. IPlayerInput reports a ControlVelocity per
 * option, either on demand or through UniRx streams for each update, key press and key release,
 * and gives a readable key name.
 */
using System.Collections.Generic;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.PlayerInput
{
    /// <summary>
    /// Values mirror the RewiredConsts action ids so that they can be cast directly.
    /// </summary>
    public enum ControlOption
    {
        Horizontal = 0,
        Vertical = 1,
        LateralThrustRight = 10,
        LateralThrustLeft = 11,
        /// <summary>
        /// Values are set explicitly and do not follow declaration order, so each new member needs
        /// its own id. For example, (int)ControlOption.Cruise is 16, matching Action.Cruise.
        /// </summary>
        Cruise = 16,
        Chart = 2,
        Scout = 3,
        Pause = 5,
        Fire1 = 7,
        Fire2 = 8,
        Debug = 13,
        Interact = 17
    }

    public interface IPlayerInput
    {
        IObservable<ControlVelocity> WhenUpdate { get; }
        IObservable<ControlVelocity> WhenKeyDown { get; }
        IObservable<ControlVelocity> WhenKeyUp { get; }

        IEnumerable<ControlVelocity> GetAll();
        ControlVelocity GetInput(ControlOption option);
        string ReturnReadableKeyname(ControlOption key);
    }
}
