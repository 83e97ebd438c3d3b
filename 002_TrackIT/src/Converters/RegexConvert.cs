/*
 * String extension methods that delete every character outside one ASCII class, e.g. "A-1 b"
 * becomes "A1b" with ToAlphaNumericOnly, "Ab" with ToAlphaOnly and "1" with ToNumericOnly.
 */
using System;
using System.Text.RegularExpressions;

namespace TrackIT.Converters
{
    public static class RegexConvert
    {
        public static string ToAlphaNumericOnly(this string input)
        {
            Regex rgx = new Regex("[^a-zA-Z0-9]");
            return rgx.Replace(input, "");
        }

        public static string ToAlphaOnly(this string input)
        {
            Regex rgx = new Regex("[^a-zA-Z]");
            return rgx.Replace(input, "");
        }

        public static string ToNumericOnly(this string input)
        {
            Regex rgx = new Regex("[^0-9]");
            return rgx.Replace(input, "");
        }
    }
}
