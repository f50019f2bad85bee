/*
 * Holds Rewired action ids as integer constants, each tagged with its category name and a readable
 * name. ControlOption in the player input mirrors these values, so casts between the two line up.
 */
using System;

namespace RewiredConsts {
	public static partial class Action {
		/// <summary>
		/// Because each id is const, its value is copied into calling code at compile time. A
		/// changed value needs dependents rebuilt and the matching ControlOption member updated.
		/// </summary>
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Horizontal")]
		public const int Move_Horizontal = 0;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Vertical")]
		public const int Move_Vertical = 1;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "LateralThrustRight")]
		public const int LateralThrustRight = 10;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "LateralThrustLeft")]
		public const int LateralThrustLeft = 11;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Cruise Control")]
		public const int Cruise = 16;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Open Chart")]
		public const int Chart = 2;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Engage Scout")]
		public const int Scout = 3;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pause or resume")]
		public const int Pause = 5;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Engage primary weapon")]
		public const int Fire1 = 7;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Engage secondary weapon")]
		public const int Fire2 = 8;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Open Debug")]
		public const int Debug = 13;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Interact")]
		public const int Interact = 17;
	}
}
