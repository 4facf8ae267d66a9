/*
 * Removes every non-numeric character from a CustomEntry whenever its text changes, subscribing on
 * attach and unsubscribing on detach. Writing Text back raises TextChanged again, but that pass
 * finds only digits.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using JaldeTix.Controls;

namespace JaldeTix.Behaviors {
	public class OnlyNumbersCustomEntryBehavior : Behavior<CustomEntry> {
		void OnEntryTextChanged(object sender, TextChangedEventArgs args) {
			var entry = sender as CustomEntry;

            if (entry != null) {
				var oldText = entry.Text;
				if (string.IsNullOrEmpty(oldText))
					return;

				// Char.IsNumber accepts any Unicode numeric character, not just 0–9; for example
				// "a1-2" becomes "12".
				var newText = oldText.ToCharArray().Where(a => Char.IsNumber(a)).ToArray();

                entry.Text = new string(newText);
            }
		}

		protected override void OnAttachedTo(CustomEntry entry) {
			entry.TextChanged += OnEntryTextChanged;
			base.OnAttachedTo(entry);
		}

		protected override void OnDetachingFrom(CustomEntry entry) {
			entry.TextChanged -= OnEntryTextChanged;
			base.OnDetachingFrom(entry);
		}
	}
}
