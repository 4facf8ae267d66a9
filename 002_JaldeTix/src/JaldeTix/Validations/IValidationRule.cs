/*
 * A rule that checks a value of type T and carries its validation message.
 */
namespace JaldeTix.Validations
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }
}
