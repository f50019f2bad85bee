/*
 * Combines the serialization and deserialization contracts and adds a generic stream read by slug
 * for any Entity type.
 */
using System.Collections.Generic;
using Priderel.Core;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    public interface IJsonSerializationService : ISerializationService, IDeserializationService
    {
        IList<T> DeserializeEntitiesFromStream<T>(string slug) where T : Entity;
    }
}
