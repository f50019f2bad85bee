namespace Priderel.Interfaces.Enums
{
    /// <summary>
    /// A status is drawn round with its count hidden; a thing is drawn square and counted.
    /// </summary>
    public enum Nature
    {
        Unspecified = 0,
        Status,
        Thing
    }
}
