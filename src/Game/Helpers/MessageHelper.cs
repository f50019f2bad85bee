/*
 * Turns a count of in-game days after GameStartDate into a written date with an ordinal suffix. It
 * can also prefix a message with that date in 75% size rich text.
 */
using System;

namespace Galdelio.Assets.Code.Galdelio.Game.Helpers
{
    public static class MessageHelper
    {
        public static DateTime GameStartDate = new DateTime(1905, 3, 14);

        public static string WithDate(this string message, int inGameDate)
        {
            return "<size=75%>" + GetInGameTime(inGameDate) + "</size>" + "\n" + message;
        }

        public static string GetInGameTime(int days)
        {
            var inGameTime = GameStartDate.AddDays(days);
            string numberSuffix;
            // The suffix comes from the day's last digit, e.g. 22 gives "nd" and 31 gives "st".
            if (inGameTime.Day % 10 == 1)
                numberSuffix = "st";
            else if (inGameTime.Day % 10 == 2)
                numberSuffix = "nd";
            else if (inGameTime.Day % 10 == 3)
                numberSuffix = "rd";
            else
                numberSuffix = "th";
            // Days 11 to 19 are forced to "th", so 12 gives "12th" rather than "12nd".
            if (inGameTime.Day > 10 && inGameTime.Day < 20)
                numberSuffix = "th";
            // Gives the month name in the current culture, the day with its suffix, a comma and
            // the four-digit year.
            return string.Format("{0:MMMM} {1}{2}, {0:yyyy}", inGameTime, inGameTime.Day, numberSuffix);
        }
    }
}
