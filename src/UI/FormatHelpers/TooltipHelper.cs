/*
 * Builds rich-text tooltip strings for qualities and possessions. Each overload starts with the
 * item's description, then adds a bold damage, range and heat line when the equipment library maps
 * the id to an Armament. After that comes a bold, colour-tagged list of enhancements separated by
 * bullets. Enhancements tied to the occupied-hold quality are left out of both the list and the
 * separator count. The two overloads share GetEnhancementName and GetColorForEnhancement, so both
 * kinds of tooltip use the same labels and colours.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Priderel.Core;
using System;
using Priderel.Core.Provider;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;

namespace Galdelio.Assets.Code.Galdelio.UI.FormatHelpers
{
    public class TooltipHelper : ITooltipHelper
    {
        private readonly IEquipmentLibrary _equipmentLibrary;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;

        public TooltipHelper(IEquipmentLibrary equipmentLibrary, IWellKnownQualityProvider wellKnownQualityProvider)
        {
            this._equipmentLibrary = equipmentLibrary;
            this._wellKnownQualityProvider = wellKnownQualityProvider;
        }
        
        public string GetTooltipDescription(Quality quality)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(quality.Description);

            // The as-cast yields null for a missing entry or any entry that is not an Armament,
            // and in that case the stats block is skipped.
            Armament armament = this._equipmentLibrary.GetByQualityId(quality.Id) as Armament;
            
            if (armament != null)
            {
                stringBuilder.Append("\n\n");
                stringBuilder.Append($"<b>");
                // The damage shown is per-shot damage times projectile count, so 5 damage with 3
                // projectiles shows "Damage: 15".
                stringBuilder.Append($"Damage: " + armament.Damage * armament.NumberOfProjectiles);
                stringBuilder.Append($" ● ");
                stringBuilder.Append($"Range: " + armament.MaximumRange);
                stringBuilder.Append($" ● ");
                stringBuilder.Append($"Heat: " + armament.HeatIncrease);
                stringBuilder.Append($"</b>");
            }
            
            // The blank-line gap is added only when at least one enhancement other than occupied
            // hold exists; otherwise the tooltip ends after the description or the stats.
            if (quality.Enhancements.Any(x => x.AssociatedQuality.Id != this._wellKnownQualityProvider.OccupiedHold().Id))
            {
                stringBuilder.Append("\n\n");
            
                // i counts written entries so that bullets go between entries, not after the last
                // one. With three entries, i is 1 after the first and 2 after the second, and both
                // are below 3, so each gets a bullet; after the third, i equals 3 and no bullet
                // follows.
                int i = 1;
                foreach (var enhancement in quality.Enhancements.Where(x => x.AssociatedQuality.Id != this._wellKnownQualityProvider.OccupiedHold().Id))
                {
                    stringBuilder.Append($"<b>");
                    stringBuilder.Append($"<color={this.GetColorForEnhancement(enhancement.Level)}>");
                    // Only positive levels get a plus sign; negative levels already carry their
                    // minus sign, and zero is shown as a plain 0.
                    if (enhancement.Level > 0)
                    {
                        stringBuilder.Append("+");
                    }
            
                    stringBuilder.Append($"{enhancement.Level} {this.GetEnhancementName(enhancement.AssociatedQuality)}");
                    stringBuilder.Append($"</color>");
                    stringBuilder.Append($"</b>");
                    
                    if (i != quality.Enhancements.Count(x => x.AssociatedQuality.Id != this._wellKnownQualityProvider.OccupiedHold().Id))
                    {
                        i++;
                        
                        stringBuilder.Append($" ● ");
                    }
                }
            }
            
            return stringBuilder.ToString();
        }

        /// <summary>
        /// The max hull and max hold qualities get short fixed labels; any other quality shows its
        /// own Name.
        /// </summary>
        private string GetEnhancementName(Quality quality)
        {
            if (quality.Id == this._wellKnownQualityProvider.MaxHull().Id)
            {
                return "Hull";
            }

            if (quality.Id == this._wellKnownQualityProvider.MaxHold().Id)
            {
                return "Hold";
            }

            return quality.Name;
        }

        public string GetTooltipDescription(PossessionPresentation possession)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(possession.Description);

            Armament armament = this._equipmentLibrary.GetByQualityId(possession.Id) as Armament;
            
            if (armament != null)
            {
                stringBuilder.Append("\n\n");
                stringBuilder.Append($"<b>");
                stringBuilder.Append($"Damage: " + armament.Damage * armament.NumberOfProjectiles);
                stringBuilder.Append($" ● ");
                stringBuilder.Append($"Range: " + armament.MaximumRange);
                stringBuilder.Append($" ● ");
                stringBuilder.Append($"Heat: " + armament.HeatIncrease);
                stringBuilder.Append($"</b>");
            }
            
            // Same layout as the Quality overload, but here each enhancement is a key/value pair
            // with the quality as key and the level as value.
            if (possession.Enhancements.Any(x => x.Key.Id != this._wellKnownQualityProvider.OccupiedHold().Id))
            {
                stringBuilder.Append("\n\n");
            
                int i = 1;
                foreach (var enhancement in possession.Enhancements.Where(x => x.Key.Id != this._wellKnownQualityProvider.OccupiedHold().Id))
                {
                    stringBuilder.Append($"<b>");
                    stringBuilder.Append($"<color={this.GetColorForEnhancement(enhancement.Value)}>");
                    if (enhancement.Value > 0)
                    {
                        stringBuilder.Append("+");
                    }
            
                    stringBuilder.Append($"{enhancement.Value} {this.GetEnhancementName(enhancement.Key)}");
                    stringBuilder.Append($"</color>");
                    stringBuilder.Append($"</b>");
                    
                    if (i != possession.Enhancements.Count(x => x.Key.Id != this._wellKnownQualityProvider.OccupiedHold().Id))
                    {
                        i++;
                        
                        stringBuilder.Append($" ● ");
                    }
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns an RGBA hex string for the colour tag: red for negative values, green for zero
        /// and positive values.
        /// </summary>
        public String GetColorForEnhancement(int value)
        {
            if (value < 0)
            {
                return "#FF4444FF";
            }

            return "#83d978FF";
        }
    }
}
