using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    /// <summary>
    /// Newtonsoft JSON for saves; stream paths go through IFileHelper (local or full). Back
    /// references (Segment.ParentRegion, GaldelioScene.ParentSegment) are skipped when written and
    /// rebuilt by the loader.
    /// </summary>
    public class JsonSerializer : IJsonSerializer
    {
        /// <summary>
        /// Loops are found by reference, as entities equal by id are distinct objects.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            EqualityComparer = ReferenceEqualityComparer.Instance,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new VectorConverter() }
        };

        private readonly IFileHelper _fileHelper;

        public JsonSerializer(IFileHelper fileHelper)
        {
            _fileHelper = fileHelper;
        }

        public string FileExtension
        {
            get { return ".json"; }
        }

        public string Serialize<T>(T data)
        {
            return JsonConvert.SerializeObject(data, Formatting.Indented, Settings);
        }

        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        public T DeserializeFromStream<T>(string path)
        {
            using (var reader = new JsonTextReader(new StreamReader(_fileHelper.Open(path))))
            {
                return Newtonsoft.Json.JsonSerializer.Create(Settings).Deserialize<T>(reader);
            }
        }

        public void SerializeToStream<T>(string path, T data)
        {
            _fileHelper.SaveTextFile(Serialize(data), path);
        }
    }
}
