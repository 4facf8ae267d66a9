/*
 * Drives groups of validatable fields by reflection: it looks up a public method by name on each
 * item and calls it. Any mix of objects exposing DisableNotify, EnableNotify or Validate, as
 * ValidatableObject does, can be passed in one call. It also provides the digit filter that the
 * phone and zip rules use.
 */
using JaldeTix.Validations.Rules;
using System.Linq;

namespace JaldeTix.Validations.Helpers
{
    public static class ValidationsHelper
    {
        public static void DisableNotifications(params object[] items)
        {
            InvokeMethodName(items, "DisableNotify");
        }

        public static void EnableNotifications(params object[] items)
        {
            InvokeMethodName(items, "EnableNotify");
        }

        private static void InvokeMethodName(object[] items, string methodName)
        {
            // ToList forces the lazy Select to run; an item without the named method is skipped
            // silently.
            items.Select(x =>
            {
                var type = x.GetType();
                var method = type.GetMethod(methodName);
                method?.Invoke(x, null);
                return true;
            }).ToList();
        }

        public static bool ValidateAll(params object[] items)
        {
            // Validate runs on every item before the check, so each field refreshes even after one
            // fails. An item without Validate counts as false, and an empty list returns true.
            var isValids = items.Select(x =>
            {
                var type = x.GetType();
                var method = type.GetMethod("Validate");
                bool.TryParse(method?.Invoke(x, null)?.ToString(), out var res);
                return res;
            }).ToList();

            return isValids.All(x => x == true);
        }

        public static string GetNumbersInString(string phone)
        {
            if (string.IsNullOrEmpty(phone))
            {
                return phone;
            }

            // Keeps only digits, e.g. "(55) 1234-5678" becomes "5512345678"; null or empty input
            // is returned unchanged.
            return new string(phone.Where(a => char.IsDigit(a)).ToList().ToArray());
        }
    }
}
