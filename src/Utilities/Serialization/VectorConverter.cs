/*
 * JSON converter for Unity's Vector2 and Vector3. It writes an object holding only x, y and, for a
 * Vector3, z. It reads such an object back into whichever vector type the serializer asks for.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    /// <summary>
    /// Writes Unity vectors as their components only ({"x":..,"y":..[,"z":..]}); their computed
    /// properties (normalized and the like) would otherwise recurse.
    /// </summary>
    public class VectorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Vector2) || objectType == typeof(Vector3);
        }

        public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            writer.WriteStartObject();
            if (value is Vector2 v2)
            {
                writer.WritePropertyName("x");
                writer.WriteValue(v2.x);
                writer.WritePropertyName("y");
                writer.WriteValue(v2.y);
            }
            else
            {
                // CanConvert admits only Vector2 and Vector3, so any value that is not a Vector2
                // is treated as a Vector3.
                var v3 = (Vector3)value;
                writer.WritePropertyName("x");
                writer.WriteValue(v3.x);
                writer.WritePropertyName("y");
                writer.WriteValue(v3.y);
                writer.WritePropertyName("z");
                writer.WriteValue(v3.z);
            }
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            var json = JObject.Load(reader);
            // An absent or null component reads as 0: {"x":1} read as a Vector3 gives (1, 0, 0),
            // and reading a Vector2 ignores any z.
            var x = (float?)json["x"] ?? 0f;
            var y = (float?)json["y"] ?? 0f;
            if (objectType == typeof(Vector2))
            {
                return new Vector2(x, y);
            }
            return new Vector3(x, y, (float?)json["z"] ?? 0f);
        }
    }
}
