/*
 * Accepts a value only when, read as a string, it fully matches a local part, "@", a domain label
 * and one or more dot-suffixes of two or more word characters; null fails.
 */
using System.Text.RegularExpressions;

namespace JaldeTix.Validations.Rules
{
    public class EmailRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; } = "Email no valido";

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            var obj = value as string;
            var regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
            var match = regex.Match(obj);
            return match.Success;
        }
    }
}
