/*
 * Formats a CustomEntry's text against a mask as the user types. OnAttachedTo subscribes the
 * handler and OnDetachingFrom removes it. On each change, the handler inserts the mask's literal
 * characters (anything other than 'X') and caps the entry's length once the mask is filled.
 */
using JaldeTix.Controls;
using Xamarin.Forms;

namespace JaldeTix.Behaviors
{
    public class MaskedCustomEntryBehavior : Behavior<CustomEntry>
    {
        private string _mask = "";

        public string Mask
        {
            get => _mask;
            set => _mask = value;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            CustomEntry customEntry = sender as CustomEntry;

            if (customEntry != null)
            {
                string _oldText = args.OldTextValue;
                string newText = args.NewTextValue;
                string text = customEntry.Text;

                if (!string.IsNullOrWhiteSpace(Mask))
                {
                    // Once the text is as long as the mask, MaxLenght is set so that no further
                    // characters fit.
                    if (text.Length == _mask.Length)
                    {
                        customEntry.MaxLenght = _mask.Length;
                    }
                }

                // Runs only when text was added, so deleting can remove mask literals without them
                // being put back.
                if (text.Length > 0 && (_oldText == null || _oldText.Length <= newText.Length))
                {
                    // Example: with mask "XX-XX", typing "123" inserts '-' before the '3', giving
                    // "12-3". The text grows with each insert, which ends the loop.
                    for (int j = Mask.Length; j >= text.Length; j--)
                    {                        
                        if (Mask[text.Length - 1] != 'X')
                        {
                            text = text.Insert(text.Length - 1, Mask[text.Length - 1].ToString());
                        }
                    }
                }

                customEntry.Text = text;

            }
        }



        protected override void OnAttachedTo(CustomEntry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(CustomEntry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }
    }
}
