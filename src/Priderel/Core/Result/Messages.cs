/*
 * Two result message types that build their display text each time Message is read, from the
 * current property values. QualityChangeMessage reads Quality.Name, so Quality must be set before
 * Message is read; DifficultyResultMessage says "luck" when Quality is null.
 */
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result
{
    public class QualityChangeMessage : IQualityChangeMessage
    {
        public Quality Quality { get; set; }
        public int LevelBefore { get; set; }
        public int LevelAfter { get; set; }

        public string Message
        {
            get { return string.Format("{0}: {1} -> {2}", Quality.Name, LevelBefore, LevelAfter); }
        }
    }

    public class DifficultyResultMessage : IDifficultyResultMessage
    {
        public Quality Quality { get; set; }
        public bool Succeeded { get; set; }
        // Percent chance of success the roll was made against.
        public int Chance { get; set; }
        public int Difficulty { get; set; }

        public string Message
        {
            get { return string.Format("{0} a {1} challenge ({2}% chance)", Succeeded ? "You succeeded in" : "You failed", Quality == null ? "luck" : Quality.Name, Chance); }
        }
    }
}
