using System;
using System.Globalization;

namespace JaldeTix.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// Used For Make First Character To Uppper
        /// </summary>
        /// <param name="input">Actual String</param>
        // <returns>String FirstCharToUpper</returns>
        public static string FirstCharToUpper(this string input)
        {
            switch (input)
            {
                case null: throw new ArgumentNullException(nameof(input));
                case "": throw new ArgumentException($"{nameof(input)} cannot be empty", nameof(input));
                default: return input[0].ToString().ToUpper() + input.Substring(1);
            }
        }

        /// <summary>
        /// Used For Capitalize Each Word
        /// </summary>
        /// <param name="input">Actual String</param>
        // <returns>String ToCapitalizeEachWord</returns>
        public static string ToCapitalizeEachWord(this string input)
        {
            // Fixed en-US culture keeps the casing rules the same on every device.
            TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
            // Lowercasing first matters because ToTitleCase leaves all-capital words as they are,
            // so "NEW YORK" becomes "New York" only this way.
            return myTI.ToTitleCase(input.ToLower());
        }
    }
}
