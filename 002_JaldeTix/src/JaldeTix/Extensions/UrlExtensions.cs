/*
 * Normalizes a string to the string form of an absolute URI. It returns null for null, empty or
 * relative input.
 */
using System;

namespace JaldeTix.Extensions
{
    public static class UrlExtensions
    {
        public static string ValidateAbsoluteURLString(this string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return null;
            }

            // Uri.ToString may not match the input text exactly.
            return uri.ToString();
        }
    }
}
