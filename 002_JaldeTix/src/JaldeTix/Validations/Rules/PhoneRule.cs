/*
 * Accepts a missing phone and otherwise counts only digits: "55 1234 5678" has ten and passes,
 * while "123-456" has six and fails.
 */
using JaldeTix.Validations.Helpers;

namespace JaldeTix.Validations.Rules
{
    public class PhoneRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; } = "Número teléfonico invalido";

        public bool Check(T value)
        {
            var val = value as string;

            if (string.IsNullOrEmpty(val))
            {
                return true;
            }

            var regularPhone = ValidationsHelper.GetNumbersInString(val);

            if (regularPhone.Length != 10)
            {
                return false;
            }

            return true;
        }
    }
}
