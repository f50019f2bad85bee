/*
 * Contract for logging messages at normal, error and warning levels.
 */
namespace Galdelio.Assets.Code.Galdelio.Utilities.Logging
{
    public interface ILogger
    {
        void Log(string message);
        
        void LogError(string message);

        void LogWarning(string message);
    }
}
