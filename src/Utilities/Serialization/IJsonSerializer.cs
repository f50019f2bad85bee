/*
 * Contract for JSON conversion of any type to and from strings and to and from files at a path,
 * with its file extension.
 */
namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    public interface IJsonSerializer
    {
        string Serialize<T>(T data);

        T Deserialize<T>(string json);

        T DeserializeFromStream<T>(string path);

        void SerializeToStream<T>(string path, T data);

        string FileExtension { get; }
    }
}
