namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    /// <summary>
    /// Writes and reads the content in the binary form the game loads from.
    /// </summary>
    public interface IBinarySerializationService : ISerializationService, IDeserializationService
    {
    }
}
