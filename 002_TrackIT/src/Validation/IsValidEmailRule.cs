/*
 * A validation rule that accepts an empty value, or text matching an email pattern, and reports
 * false if the matching throws.
 */
using System;
using System.Text.RegularExpressions;

namespace TrackIT.Validation
{
    public class IsValidEmailRule : IValidationRule<string>
    {
        public string ValidationMessage { get; set; }

        public bool Check(string value)
        {
            try
            {
                if (!String.IsNullOrEmpty(value))
                {
                    // Several addresses separated by semicolons or commas may match, each with a
                    // dotted domain name or a bracketed numeric host.
                    return Regex.IsMatch(value, @"^(([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)(\s*(;|,)\s*|\s*$))*$");
                }
                else
                {
                    return true;
                }

            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
