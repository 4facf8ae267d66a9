/*
 * Fails null, any value that is not a string (the cast gives null) and any string that is empty or
 * whitespace, so "  " fails and "a" passes.
 */
namespace JaldeTix.Validations.Rules
{
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; } = "Campo requerido";

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            var str = value as string;

            return !string.IsNullOrWhiteSpace(str);
        }
    }
}
