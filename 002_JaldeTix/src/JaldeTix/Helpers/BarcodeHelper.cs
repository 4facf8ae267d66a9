using System;

namespace JaldeTix.Helpers
{
    public static class BarcodeHelper
    {
        public static int CalculateEan13CheckDigit (string product)
        {
            string str = product;
            int sum = 0;
            int intBufferci = 0;
            for (int i = str.Length; i >= 1; i--) {
                intBufferci = Convert.ToInt32 (str.Substring (i - 1, 1));
                if (i % 2 == 0) {
                    sum += intBufferci * 3;
                } else {
                    sum += intBufferci;
                }
            }

            int validationDigit = (10 - (sum % 10)) % 10;

            return validationDigit;
        }
    }
}
