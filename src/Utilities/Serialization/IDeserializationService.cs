/*
 * Contract for loading content entities. For each of nine entity types, one method reads by slug
 * and a twin reads from a BinaryReader, and each returns a list. The resource variants take a
 * BinaryReader that the caller supplies.
 */
using System.Collections.Generic;
using System.IO;
using Priderel.Core;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    public interface IDeserializationService
    {
        /// <summary>
        /// ISerializationService declares the same property, so one class implementing both, as
        /// IJsonSerializationService requires, satisfies both with a single FileExtension member.
        /// </summary>
        string FileExtension { get; }

        IList<Quality> DeserializeQualities(string slug);
        IList<Quality> DeserializeQualitiesFromResources(BinaryReader br);

        IList<Area> DeserializeAreas(string slug);
        IList<Area> DeserializeAreasFromResources(BinaryReader br);
        
        IList<Event> DeserializeEvents(string slug);
        IList<Event> DeserializeEventsFromResources(BinaryReader br);
        IList<Exchange> DeserializeExchanges(string slug);
        IList<Exchange> DeserializeExchangesFromResources(BinaryReader br);
        IList<Persona> DeserializePersonae(string slug);
        IList<Persona> DeserializePersonaeFromResources(BinaryReader br);
        IList<Setting> DeserializeSettings(string slug);
        IList<Setting> DeserializeSettingsFromResources(BinaryReader br);
        IList<Domicile> DeserializeDomiciles(string slug);
        IList<Domicile> DeserializeDomicilesFromResources(BinaryReader br);
        IList<Prospect> DeserializeProspects(string slug);
        IList<Prospect> DeserializeProspectsFromResources(BinaryReader br);
        IList<Bargain> DeserializeBargains(string slug);
        IList<Bargain> DeserializeBargainsFromResources(BinaryReader br);
    }
}
