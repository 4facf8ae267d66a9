/*
 * Compile-time constants shared across the app: three setting keys, client-count limits and
 * notification hub connection settings.
 */
namespace JaldeTix
{
    public static class Constants
    {
        /// <summary>
        /// Each of these three string values equals its constant's name.
        /// </summary>
        public const string HideBarCode = "HideBarCode";
        public const string ShowExpandButton = "ShowExpandButton";
        public const string ShowHideReceipts = "ShowHideReceipts";

        // Tarjeta principal + 5 beneficiarios (FAQsView)
        public const int MAX_EMPLOYEE_CLIENTS_COUNT = 6;
        public const int MAX_CLIENTS_COUNT_MINUS_PRINCIPAL = 6;

        /// <summary>
        /// Uses the listen shared access policy; paired with the hub name below.
        /// </summary>
        public const string ListenConnectionString = "Endpoint=sb://jaldetixmobileapp.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SHARED_ACCESS_KEY>";
        public const string NotificationHubName = "jaldetixnotificationhub";
    }
}
