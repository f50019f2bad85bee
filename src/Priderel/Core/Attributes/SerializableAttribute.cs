using System;

namespace Priderel.Core.Attributes
{
    /// <summary>
    /// Marker for content the engine saves; carries no behaviour.
    /// </summary>
    public class SerializableAttribute : Attribute
    {
    }
}
