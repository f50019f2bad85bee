/*
 * Extension helpers for ControlOption. They turn an int into the enum with a plain cast, test
 * whether an option is one of the two axes, and list every declared enum value.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.PlayerInput
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class ControlOptionExtensions
    {
        public static ControlOption ToOption(this int optionInt) {
            // The cast does not check the range, so an int with no matching name still yields a
            // ControlOption.
            return (ControlOption)optionInt;
        }

        public static bool IsAxis(this ControlOption controlOption) {
            return new[] {
                ControlOption.Horizontal,
                ControlOption.Vertical
            }.Contains(controlOption);
        }

        public static IEnumerable<ControlOption> AsEnumerable() {
            return (IEnumerable<ControlOption>)Enum.GetValues(typeof(ControlOption));
        }
    }
}
