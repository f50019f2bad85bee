using Newtonsoft.Json;
using Priderel.Interfaces.Enums;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    /// <summary>
    /// An equipment slot of the captain's ship; saved as the equipped item's quality id (0 = empty).
    /// </summary>
    public class Slot
    {
        public Category Category { get; set; }
        public SlotType Type { get; set; }
        public int EquipmentQualityId { get; set; }

        [JsonIgnore]
        public IEquipment EquippedItem { get; set; }
    }
}
