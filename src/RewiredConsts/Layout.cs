/*
 * Holds the Default layout id, 0, separately for custom controllers, joysticks, keyboards and
 * mice, each in its own nested class.
 */
namespace RewiredConsts {
	public static partial class Layout {
		public static partial class CustomController {
			public const int Default = 0;
		}

		public static partial class Joystick {
			public const int Default = 0;
		}

		public static partial class Keyboard {
			public const int Default = 0;
		}

		public static partial class Mouse {
			public const int Default = 0;
		}
	}
}
