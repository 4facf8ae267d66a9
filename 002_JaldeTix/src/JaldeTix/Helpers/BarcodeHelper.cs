/*
 * Computes the EAN-13 check digit of a digit string from a mod-10 weighted sum.
 */
using System;

namespace JaldeTix.Helpers
{
    public static class BarcodeHelper
    {
        public static int CalculateEan13CheckDigit (string product)
        {
            string str = product;
            int sum = 0;
            int digit = 0;
            for (int i = str.Length; i >= 1; i--) {
                digit = Convert.ToInt32 (str.Substring (i - 1, 1));
                // Position i counts from the left, so for 12 digits the even positions get weight
                // 3. A non-digit character makes Convert.ToInt32 throw.
                if (i % 2 == 0) {
                    sum += digit * 3;
                } else {
                    sum += digit;
                }
            }

            // Sum 57 gives (10-7)%10 = 3. Sum 60 gives 0, not 10.
            int validationDigit = (10 - (sum % 10)) % 10;

            return validationDigit;
        }
    }
}
