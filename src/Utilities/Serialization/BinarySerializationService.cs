/*
 * Stores content in a compact binary form. The list is first turned into a JSON token tree with
 * the shared serializer settings, then written depth-first as a tag byte followed by the value.
 * Reading checks the header, rebuilds the token tree in the same order and converts it back with
 * the same settings, so both formats follow the same conversion rules. File paths and stream
 * lifetime come from ContentSerializationService.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Newtonsoft.Json.Linq;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    /// <summary>
    /// Content in the game's binary form: a header and the entity list as a tagged tree of the same
    /// members the JSON holds, written with BinaryWriter and read with BinaryReader.
    /// </summary>
    public class BinarySerializationService : ContentSerializationService, IBinarySerializationService
    {
        /// <summary>
        /// Written and checked in BinaryWriter's length-prefixed string form; streams that do not
        /// start with it are rejected.
        /// </summary>
        private const string HEADER = "GLDB1";

        /// <summary>
        /// These numeric values are what is stored on disk, starting at 0 for Null, so members
        /// cannot be reordered or inserted without breaking existing files.
        /// </summary>
        private enum Tag : byte
        {
            Null,
            Object,
            Array,
            Integer,
            Float,
            String,
            Boolean
        }

        public BinarySerializationService(IConfiguration configuration) : base(configuration)
        {
        }

        public override string FileExtension
        {
            get { return ".bytes"; }
        }

        protected override IList<T> Read<T>(Stream stream)
        {
            // leaveOpen is true because the base class or the caller owns and closes the stream.
            using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                if (reader.ReadString() != HEADER)
                {
                    throw new InvalidDataException("Not binary content");
                }
                var serializer = Newtonsoft.Json.JsonSerializer.Create(JsonSerializer.Settings);
                // A top-level null token yields an empty list rather than null.
                return ReadToken(reader).ToObject<List<T>>(serializer) ?? new List<T>();
            }
        }

        protected override void Write<T>(Stream stream, IEnumerable<T> items)
        {
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(HEADER);
                // ToList runs before FromObject, so a lazy sequence is enumerated once and written
                // as an array.
                WriteToken(writer, JToken.FromObject(items.ToList(), Newtonsoft.Json.JsonSerializer.Create(JsonSerializer.Settings)));
            }
        }

        private static void WriteToken(BinaryWriter writer, JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var properties = ((JObject)token).Properties().ToList();
                    writer.Write((byte)Tag.Object);
                    // Layout: the Object tag, an Int32 property count, then each name as a string
                    // followed by its value, recursively.
                    writer.Write(properties.Count);
                    foreach (var property in properties)
                    {
                        writer.Write(property.Name);
                        WriteToken(writer, property.Value);
                    }
                    break;
                case JTokenType.Array:
                    var array = (JArray)token;
                    writer.Write((byte)Tag.Array);
                    // Layout: the Array tag, an Int32 element count, then each element.
                    writer.Write(array.Count);
                    foreach (var item in array)
                    {
                        WriteToken(writer, item);
                    }
                    break;
                case JTokenType.Integer:
                    writer.Write((byte)Tag.Integer);
                    // Every integer takes 8 bytes as an Int64, whatever its size.
                    writer.Write(token.Value<long>());
                    break;
                case JTokenType.Float:
                    writer.Write((byte)Tag.Float);
                    writer.Write(token.Value<double>());
                    break;
                case JTokenType.Boolean:
                    writer.Write((byte)Tag.Boolean);
                    writer.Write(token.Value<bool>());
                    break;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    writer.Write((byte)Tag.Null);
                    break;
                default:
                    // Strings, and dates, guids and the like in their string form.
                    writer.Write((byte)Tag.String);
                    // Invariant culture keeps the text independent of the machine's locale. On
                    // reading, these values come back as strings, which the converter must parse
                    // into the target type.
                    writer.Write(Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        private static JToken ReadToken(BinaryReader reader)
        {
            // Must mirror WriteToken exactly: one tag byte, then the layout that tag was written
            // with.
            var tag = (Tag)reader.ReadByte();
            switch (tag)
            {
                case Tag.Object:
                    var obj = new JObject();
                    // Counts down from the stored count, so a count of 0 or less yields an empty
                    // object. JObject.Add throws on a repeated property name.
                    for (int i = reader.ReadInt32(); i > 0; i--)
                    {
                        var name = reader.ReadString();
                        obj.Add(name, ReadToken(reader));
                    }
                    return obj;
                case Tag.Array:
                    var array = new JArray();
                    for (int i = reader.ReadInt32(); i > 0; i--)
                    {
                        array.Add(ReadToken(reader));
                    }
                    return array;
                case Tag.Integer:
                    return new JValue(reader.ReadInt64());
                case Tag.Float:
                    return new JValue(reader.ReadDouble());
                case Tag.String:
                    return new JValue(reader.ReadString());
                case Tag.Boolean:
                    return new JValue(reader.ReadBoolean());
                case Tag.Null:
                    return JValue.CreateNull();
                default:
                    // A byte outside the known tags stops the read here.
                    throw new InvalidDataException("Unknown tag " + tag);
            }
        }
    }
}
