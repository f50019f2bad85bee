namespace Priderel.Interfaces.Enums
{
    /// <summary>
    /// Always storylets are offered in the list; Must storylets open by themselves.
    /// </summary>
    public enum Urgency
    {
        Always = 0,
        Must
    }
}
