/*
 * Stores each content list as a JSON array, using the shared serializer settings for both reading
 * and writing.
 */
using System.Collections.Generic;
using System.IO;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Newtonsoft.Json;
using Priderel.Core;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    /// <summary>
    /// Content as JSON arrays (references as id-only objects, enums as names or numbers).
    /// </summary>
    public class JsonSerializationService : ContentSerializationService, IJsonSerializationService
    {
        public JsonSerializationService(IConfiguration configuration) : base(configuration)
        {
        }

        public override string FileExtension
        {
            get { return ".json"; }
        }

        /// <summary>
        /// Reads DataDirectory/slug.json for any Entity type, through the same file path as the
        /// typed methods.
        /// </summary>
        public IList<T> DeserializeEntitiesFromStream<T>(string slug) where T : Entity
        {
            return Read<T>(slug);
        }

        protected override IList<T> Read<T>(Stream stream)
        {
            // The StreamReader detects a byte-order mark and leaves the stream open. A JSON null
            // yields an empty list.
            using (var reader = new JsonTextReader(new StreamReader(stream, System.Text.Encoding.UTF8, true, 4096, true)))
            {
                return Newtonsoft.Json.JsonSerializer.Create(JsonSerializer.Settings).Deserialize<List<T>>(reader) ?? new List<T>();
            }
        }

        protected override void Write<T>(Stream stream, IEnumerable<T> items)
        {
            // Writes UTF-8 without a byte-order mark. Disposing the writer flushes it and leaves
            // the stream open.
            using (var writer = new StreamWriter(stream, new System.Text.UTF8Encoding(false), 4096, true))
            {
                Newtonsoft.Json.JsonSerializer.Create(JsonSerializer.Settings).Serialize(writer, items);
            }
        }
    }
}
