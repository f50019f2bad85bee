/*
 * Contract for saving content. One method per entity type writes a sequence of entities under a
 * slug, and the same nine types have slug-based readers in IDeserializationService.
 */
using System.Collections.Generic;
using Priderel.Core;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    public interface ISerializationService
    {
        /// <summary>
        /// Matches the FileExtension that IDeserializationService declares, so a class implementing
        /// both shares one property.
        /// </summary>
        string FileExtension { get; }

        void SerializeQualities(string slug, IEnumerable<Quality> qualities);

        void SerializeAreas(string slug, IEnumerable<Area> areas);
        
        void SerializeEvents(string slug, IEnumerable<Event> events);
        void SerializeExchanges(string slug, IEnumerable<Exchange> exchanges);
        void SerializePersonae(string slug, IEnumerable<Persona> personae);
        void SerializeSettings(string slug, IEnumerable<Setting> settings);
        void SerializeDomiciles(string slug, IEnumerable<Domicile> domiciles);
        void SerializeProspects(string slug, IEnumerable<Prospect> prospects);
        void SerializeBargains(string slug, IEnumerable<Bargain> bargains);
    }
}
