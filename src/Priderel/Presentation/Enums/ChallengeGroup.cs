namespace Priderel.Presentation.Enums
{
    /// <summary>
    /// Difficulty band of a challenge, from its chance of success.
    /// </summary>
    public enum ChallengeGroup
    {
        easy,
        medium,
        hard
    }
}
