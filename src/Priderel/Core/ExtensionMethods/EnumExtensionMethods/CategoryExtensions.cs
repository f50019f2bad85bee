using Priderel.Interfaces.Enums;

namespace Priderel.Core.ExtensionMethods.EnumExtensionMethods
{
    public static class CategoryExtensions
    {
        /// <summary>
        /// Quests, objectives and lateral statuses use their level only to pick a description.
        /// </summary>
        public static bool ShouldDisplayLevel(this Category category)
        {
            return category != Category.Quest && category != Category.Objective
                && category != Category.MajorLateral && category != Category.MinorLateral;
        }
    }
}
