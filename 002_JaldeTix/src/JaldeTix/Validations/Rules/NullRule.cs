/*
 * Fails only null and passes everything else, including empty or whitespace strings, reporting the
 * required-field message.
 */
namespace JaldeTix.Validations.Rules
{
    public class NullRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; } = "Campo requerido";

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            return true;
        }
    }
}
