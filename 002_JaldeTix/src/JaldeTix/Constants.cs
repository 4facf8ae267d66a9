namespace JaldeTix
{
    public static class Constants
    {
        public const string HideBarCode = "HideBarCode";
        public const string ShowExpandButton = "ShowExpandButton";
        public const string ShowHideReceipts = "ShowHideReceipts";

        public const string ListenConnectionString = "Endpoint=sb://jaldetixmobileapp.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SHARED_ACCESS_KEY>";
        public const string NotificationHubName = "jaldetixnotificationhub";
    }
}
