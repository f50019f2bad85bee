/*
 * Named place and trade records of the story engine: worlds, areas, domiciles, settings with an
 * exchange of shops, and personas that seed a new character's qualities. Most are plain data
 * holders. Persona applies its effects, and Shop picks its icon.
 */
using System.Collections.Generic;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.Result;

namespace Priderel.Core
{
    public class Area : EntityWithName
    {
        public string ImageName { get; set; }
    }

    /// <summary>
    /// A place with its exchange of shops.
    /// </summary>
    public class Setting : EntityWithName
    {
        public Exchange Exchange { get; set; }
    }

    public class Domicile : EntityWithName
    {
        public string Image { get; set; }
    }

    public class Prospect : EntityWithName
    {
    }

    public class Bargain : EntityWithName
    {
    }

    public class World : EntityWithName
    {
    }

    /// <summary>
    /// The starting identity of a new character: its quality effects.
    /// </summary>
    public class Persona : EntityWithName
    {
        public Persona()
        {
            // Starts empty, so a persona without effects bestows nothing and still reports
            // success.
            QualityEffects = new List<EventQEffect>();
        }

        public List<EventQEffect> QualityEffects { get; set; }

        public CoreResultInfo BestowQualityEffects(Character character)
        {
            // The result is always successful; each effect's message is added in list order.
            var info = new CoreResultInfo(true);
            foreach (var effect in QualityEffects)
            {
                info.AddMessage(effect.ApplyTo(character));
            }
            return info;
        }
    }

    public class Exchange : EntityWithName
    {
        public Exchange()
        {
            // Starts empty, so an exchange always has a shop list to enumerate.
            Shops = new List<Shop>();
        }

        public List<Shop> Shops { get; set; }
    }

    public class Shop : EntityWithName
    {
        public Shop()
        {
            Availabilities = new List<Availability>();
            // These start empty, so a new shop has no lines and no requirements.
            QualitiesRequired = new List<BaseQRequirement>();
        }

        public string Image { get; set; }
        public string AmbientImage { get; set; }
        public int Ordering { get; set; }
        public List<Availability> Availabilities { get; set; }
        public List<BaseQRequirement> QualitiesRequired { get; set; }

        public string GetAmbientShopIcon()
        {
            // Falls back to Image when AmbientImage is null or empty.
            return string.IsNullOrEmpty(AmbientImage) ? Image : AmbientImage;
        }
    }

    /// <summary>
    /// A shop line: Quality bought for Cost or sold for SellPrice of PurchaseQuality; 0 disables.
    /// </summary>
    public class Availability : Entity
    {
        public Quality Quality { get; set; }
        public Quality PurchaseQuality { get; set; }
        public int Cost { get; set; }
        public int SellPrice { get; set; }
    }
}
