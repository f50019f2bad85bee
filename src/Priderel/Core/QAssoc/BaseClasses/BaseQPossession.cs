using Newtonsoft.Json;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc.BaseClasses
{
    /// <summary>
    /// A quality held at a level.
    /// </summary>
    public class BaseQPossession : IQAssoc
    {
        public Quality AssociatedQuality { get; set; }
        public int Level { get; set; }
        // Custom name, e.g. the locomotive's.
        public string Name { get; set; }
        // Equipped into its quality's AssignToSlot slot.
        public bool IsEquipped { get; set; }

        [JsonIgnore]
        public virtual int EffectiveLevel
        {
            get { return Level; }
        }
    }
}
