/*
 * Converts nine content kinds from their JSON data files to binary form: the JSON service
 * deserializes each kind by its slug, and the binary service serializes the result. ConvertAll
 * calls Convert once per kind, in a fixed order, with one shared failure list. Convert first looks
 * for the kind's JSON file in the configured data directory. It then records any exception from
 * the conversion as a "slug: message" entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Priderel.Core.Result;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    /// <summary>
    /// Rewrites each kind of JSON content in DataDirectory as binary content beside it. A kind with
    /// no JSON file is skipped; one that fails is reported and the others still convert.
    /// </summary>
    public class JsonToBinaryConverter : IJsonToBinaryConverter
    {
        private readonly IJsonSerializationService _json;
        private readonly IBinarySerializationService _binary;
        private readonly IConfiguration _configuration;

        public JsonToBinaryConverter(IJsonSerializationService json, IBinarySerializationService binary, IConfiguration configuration)
        {
            _json = json;
            _binary = binary;
            _configuration = configuration;
        }

        public Result ConvertAll()
        {
            var failures = new List<string>();
            Convert("qualities", failures, s => _binary.SerializeQualities(s, _json.DeserializeQualities(s)));
            Convert("areas", failures, s => _binary.SerializeAreas(s, _json.DeserializeAreas(s)));
            Convert("events", failures, s => _binary.SerializeEvents(s, _json.DeserializeEvents(s)));
            Convert("exchanges", failures, s => _binary.SerializeExchanges(s, _json.DeserializeExchanges(s)));
            Convert("personae", failures, s => _binary.SerializePersonae(s, _json.DeserializePersonae(s)));
            Convert("settings", failures, s => _binary.SerializeSettings(s, _json.DeserializeSettings(s)));
            Convert("domiciles", failures, s => _binary.SerializeDomiciles(s, _json.DeserializeDomiciles(s)));
            Convert("prospects", failures, s => _binary.SerializeProspects(s, _json.DeserializeProspects(s)));
            Convert("bargains", failures, s => _binary.SerializeBargains(s, _json.DeserializeBargains(s)));
            // Entries are joined with "; ", so if areas and events both throw, the message reads
            // "areas: …; events: …". If no JSON file exists, nothing is tried and the Result is a
            // success.
            return failures.Count == 0 ? Result.Success() : Result.Failure(string.Join("; ", failures));
        }

        private void Convert(string slug, List<string> failures, Action<string> convert)
        {
            // The file name needs the JSON service to also be an ISerializationService. This cast
            // and the existence check run before the try, so an exception here leaves ConvertAll
            // instead of joining the failure list.
            if (!File.Exists(Path.Combine(_configuration.DataDirectory, slug + ((ISerializationService)_json).FileExtension)))
            {
                return;
            }
            try
            {
                // Both the JSON read and the binary write run inside the try, so a throw from
                // either side is reported under this slug.
                convert(slug);
            }
            catch (Exception e)
            {
                failures.Add(slug + ": " + e.Message);
            }
        }
    }
}
