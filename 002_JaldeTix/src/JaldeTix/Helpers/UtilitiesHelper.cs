/*
 * Phone number helpers that return the input unchanged when processing fails, after reporting the
 * exception to App Center.
 */
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;

namespace JaldeTix.Helpers
{
    public static class UtilitiesHelper
    {
        public static string FormatPhoneNumber(string PhoneNumber)
        {
            try
            {
                // For example, "5551234567" parses and formats as "(555) 123-4567". Text with
                // spaces, dashes or letters fails to parse and is returned as is.
                long phone = long.Parse(PhoneNumber);
                return String.Format("{0:(###) ###-####}", phone);
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return PhoneNumber;
        }

        public static string GetPhoneNumberWhitoutChars(string PhoneNumber)
        {
            try
            {
                // Keeps only the digits, so "(555) 123-4567" becomes "5551234567". A null input
                // makes Where throw, and null is returned.
                return new string(PhoneNumber
                .Where(a => Char.IsDigit(a)).ToArray());
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return PhoneNumber;
        }
    }
}
