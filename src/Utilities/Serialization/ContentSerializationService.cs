/*
 * Shared base for the content formats. Each kind of story entity is saved as one list in one file,
 * whose path is DataDirectory plus the slug plus the subclass's FileExtension. The public methods
 * all go through the generic Read and Write, which open or create the file and hand the stream to
 * the subclass's format-specific overloads. The resource variants skip the file and read from a
 * stream the caller supplies.
 */
using System.Collections.Generic;
using System.IO;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Priderel.Core;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    /// <summary>
    /// Story content by slug: one file per kind, DataDirectory/slug + FileExtension, holding the
    /// list of entities. Subclasses give the format.
    /// </summary>
    public abstract class ContentSerializationService : ISerializationService, IDeserializationService
    {
        /// <summary>
        /// Supplies DataDirectory, which Path.Combine uses as given. Unlike FileHelper's paths, it
        /// is not placed under persistentDataPath, so a relative value resolves against the process
        /// working directory.
        /// </summary>
        private readonly IConfiguration _configuration;

        protected ContentSerializationService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public abstract string FileExtension { get; }

        /// <summary>
        /// Implementations read from the stream's current position and leave it open; the caller
        /// closes it.
        /// </summary>
        protected abstract IList<T> Read<T>(Stream stream);

        protected abstract void Write<T>(Stream stream, IEnumerable<T> items);

        /// <summary>
        /// File.OpenRead throws when the slug has no file. The using block closes the stream after
        /// the subclass has read it.
        /// </summary>
        protected IList<T> Read<T>(string slug)
        {
            using (var stream = File.OpenRead(PathFor(slug)))
            {
                return Read<T>(stream);
            }
        }

        protected void Write<T>(string slug, IEnumerable<T> items)
        {
            // CreateDirectory makes a missing DataDirectory and otherwise does nothing.
            // File.Create then replaces any existing file for the slug.
            Directory.CreateDirectory(_configuration.DataDirectory);
            using (var stream = File.Create(PathFor(slug)))
            {
                Write(stream, items);
            }
        }

        private string PathFor(string slug)
        {
            // For example, the slug "areas" with the JSON service gives DataDirectory/areas.json.
            return Path.Combine(_configuration.DataDirectory, slug + FileExtension);
        }

        public void SerializeQualities(string slug, IEnumerable<Quality> qualities) { Write(slug, qualities); }
        public void SerializeAreas(string slug, IEnumerable<Area> areas) { Write(slug, areas); }
        public void SerializeEvents(string slug, IEnumerable<Event> events) { Write(slug, events); }
        public void SerializeExchanges(string slug, IEnumerable<Exchange> exchanges) { Write(slug, exchanges); }
        public void SerializePersonae(string slug, IEnumerable<Persona> personae) { Write(slug, personae); }
        public void SerializeSettings(string slug, IEnumerable<Setting> settings) { Write(slug, settings); }
        public void SerializeDomiciles(string slug, IEnumerable<Domicile> domiciles) { Write(slug, domiciles); }
        public void SerializeProspects(string slug, IEnumerable<Prospect> prospects) { Write(slug, prospects); }
        public void SerializeBargains(string slug, IEnumerable<Bargain> bargains) { Write(slug, bargains); }

        public IList<Quality> DeserializeQualities(string slug) { return Read<Quality>(slug); }
        /// <summary>
        /// Reads from the reader's underlying stream at its current position. The reader and the
        /// stream stay open and remain the caller's.
        /// </summary>
        public IList<Quality> DeserializeQualitiesFromResources(BinaryReader br) { return Read<Quality>(br.BaseStream); }
        public IList<Area> DeserializeAreas(string slug) { return Read<Area>(slug); }
        public IList<Area> DeserializeAreasFromResources(BinaryReader br) { return Read<Area>(br.BaseStream); }
        public IList<Event> DeserializeEvents(string slug) { return Read<Event>(slug); }
        public IList<Event> DeserializeEventsFromResources(BinaryReader br) { return Read<Event>(br.BaseStream); }
        public IList<Exchange> DeserializeExchanges(string slug) { return Read<Exchange>(slug); }
        public IList<Exchange> DeserializeExchangesFromResources(BinaryReader br) { return Read<Exchange>(br.BaseStream); }
        public IList<Persona> DeserializePersonae(string slug) { return Read<Persona>(slug); }
        public IList<Persona> DeserializePersonaeFromResources(BinaryReader br) { return Read<Persona>(br.BaseStream); }
        public IList<Setting> DeserializeSettings(string slug) { return Read<Setting>(slug); }
        public IList<Setting> DeserializeSettingsFromResources(BinaryReader br) { return Read<Setting>(br.BaseStream); }
        public IList<Domicile> DeserializeDomiciles(string slug) { return Read<Domicile>(slug); }
        public IList<Domicile> DeserializeDomicilesFromResources(BinaryReader br) { return Read<Domicile>(br.BaseStream); }
        public IList<Prospect> DeserializeProspects(string slug) { return Read<Prospect>(slug); }
        public IList<Prospect> DeserializeProspectsFromResources(BinaryReader br) { return Read<Prospect>(br.BaseStream); }
        public IList<Bargain> DeserializeBargains(string slug) { return Read<Bargain>(slug); }
        public IList<Bargain> DeserializeBargainsFromResources(BinaryReader br) { return Read<Bargain>(br.BaseStream); }
    }
}
