/*
 * Popup results; None has the same value as NoAnwser, so the two compare equal.
 */
namespace JaldeTix.Popups
{
    public enum PopupOption
    {
        NoAnwser,
        Accept,
        Cancel,
        None = NoAnwser
    }
}
