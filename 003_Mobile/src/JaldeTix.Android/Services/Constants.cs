/*
 * Holds the listen connection string and the hub name that NotificationsService passes to
 * NotificationHub.Start.
 */
namespace JaldeTix.Droid
{
    public static class Constants
    {
        public const string ListenConnectionString = "Endpoint=sb://your-namespace.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<your-listen-shared-access-key>";

        public const string NotificationHubName = "<your-notification-hub-name>";
    }
}
