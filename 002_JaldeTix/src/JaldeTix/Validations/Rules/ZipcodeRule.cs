/*
 * Fails null and otherwise passes only when exactly five digits remain after other characters are
 * dropped, so "45-100" passes and "4510" fails.
 */
using JaldeTix.Validations.Helpers;

namespace JaldeTix.Validations.Rules
{
    public class ZipcodeRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; } = "Código postal invalido";

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            var zipCode = value as string;

            return ValidationsHelper.GetNumbersInString(zipCode).Length == 5;
        }
    }
}
