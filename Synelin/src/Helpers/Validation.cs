/*
 * Regex checks on trimmed input, where null or empty never passes. A phone must be 7 to 15 digits
 * only, so '+44 7700' fails on the plus and the space.
 */
using System.Text.RegularExpressions;

namespace Synelin.Helpers
{
    /// <summary>
    /// Patterns that typed values are checked against.
    /// </summary>
    public static class Validation
    {
        public const string VALIDATION_EMAIL = @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,}$";
        public const string VALIDATION_PHONE_NUMBER = @"^[0-9]{7,15}$";

        public static bool IsValidate(string value, string pattern) =>
            !string.IsNullOrEmpty(value) && Regex.IsMatch(value.Trim(), pattern);
    }
}
