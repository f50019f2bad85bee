namespace Priderel.Interfaces.Enums
{
    /// <summary>
    /// What kind of thing a quality is; drives where and how the game shows it.
    /// </summary>
    public enum Category
    {
        Unspecified = 0,
        Stat,
        Ship,
        SmallWeapon,
        LargeWeapon,
        Auxiliary,
        Bridge,
        Plating,
        Companion,
        Goods,
        Curiosity,
        Quest,
        Objective,
        MajorLateral,
        MinorLateral,
        Hidden
    }
}
