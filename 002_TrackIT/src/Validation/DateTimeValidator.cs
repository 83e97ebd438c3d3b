using System;
using System.Text.RegularExpressions;

namespace TrackIT.Validation
{
    public class DateTimeValidator
    {
        public static bool ValidateDuration(string time, bool includeDays = false)
        {
            // The whole text must match, so "x12:30:00y" fails. Format is HH:MM:SS, or
            // DDD:HH:MM:SS with hours 00-23 when days are included.
            var regex = new Regex(includeDays ? @"^[0-9]{3}:([0-1][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9]$" : @"^[0-9]{2}:[0-5][0-9]:[0-5][0-9]$");

            return regex.IsMatch(time);
        }

        public static bool IsValidDueDate(DateTime dueDate, DateTime openDate)
        {
            // An unset open date (MinValue) is replaced by the current time, so the due date must
            // be in the future.
            if (openDate.Equals(DateTime.MinValue))
            {
                openDate = DateTime.Now;
            }

            // Strictly later: a due date equal to the open date is rejected.
            return DateTime.Compare(dueDate, openDate) > 0;
        }
    }
}
