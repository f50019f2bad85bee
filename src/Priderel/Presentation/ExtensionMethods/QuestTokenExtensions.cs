namespace Priderel.Presentation.ExtensionMethods
{
    /// <summary>
    /// Quest level descriptions mark their completed level with the "[complete]" token.
    /// </summary>
    public static class QuestTokenExtensions
    {
        public const string COMPLETE_TOKEN = "[complete]";

        public static string RemoveQuestTokens(this string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : text.Replace(COMPLETE_TOKEN, string.Empty);
        }

        public static bool MarksQuestComplete(this string text)
        {
            return !string.IsNullOrEmpty(text) && text.Contains(COMPLETE_TOKEN);
        }
    }
}
