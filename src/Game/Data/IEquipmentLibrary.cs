/*
 * Lists all equipment and looks one piece up by quality id.
 */
using System.Collections.Generic;


namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public interface IEquipmentLibrary
    {
        IEnumerable<IEquipment> Equipment { get; }
        IEquipment GetByQualityId(int qualityId);
    }
}
