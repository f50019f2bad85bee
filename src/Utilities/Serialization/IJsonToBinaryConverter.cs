/*
 * Contract for converting all JSON content to binary and reporting the outcome as a Result.
 */
using Priderel.Core.Result;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Serialization
{
    public interface IJsonToBinaryConverter
    {
        Result ConvertAll();
    }
}
