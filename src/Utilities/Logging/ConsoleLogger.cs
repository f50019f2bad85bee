/*
 * Sends each log level to the matching UnityEngine.Debug method, so messages appear in the Unity
 * console with that severity.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Logging
{
    /// <summary>
    /// Writes to the Unity console.
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        public void Log(string message)
        {
            Debug.Log(message);
        }

        public void LogError(string message)
        {
            Debug.LogError(message);
        }

        public void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }
    }
}
