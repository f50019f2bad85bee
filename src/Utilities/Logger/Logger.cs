namespace Galdelio.Utilities.Logger
{
    /// <summary>
    /// Older logging entry point, still named by using aliases; the game logs through
    /// Galdelio.Assets.Code.Galdelio.Utilities.Logging.ILogger.
    /// </summary>
    public static class Logger
    {
    }
}
