/*
 * An object exposing a settable flag that tells whether it is valid.
 */
namespace JaldeTix.Validations
{
    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}
