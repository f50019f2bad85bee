/*
 * Holds the id of the Default action category, 0, whose name matches the categoryName used on each
 * action.
 */
namespace RewiredConsts {
	public static partial class Category {
		public const int Default = 0;
	}
}
