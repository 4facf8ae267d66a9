// Stand-in for WindowsAzure.Messaging.NotificationHubs (Android): keeps the listener and the device's tags; the device delivers pushes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using StandIn;

namespace WindowsAzure.Messaging.NotificationHubs
{
    public interface INotificationMessage
    {
        string Title { get; }
        string Body { get; }
    }

    public interface INotificationListener
    {
        void OnPushNotificationReceived(Context context, INotificationMessage message);
    }

    public static class NotificationHub
    {
        static readonly List<string> tags = new List<string>();
        static INotificationListener listener;
        static Android.App.Application application;

        public static IReadOnlyList<string> Tags { get { lock (tags) return tags.ToList(); } }

        public static void SetListener(INotificationListener notificationListener) => listener = notificationListener;

        public static void Start(Android.App.Application app, string hubName, string connectionString)
        {
            application = app ?? throw new ArgumentNullException(nameof(app));
        }

        public static void ClearTags() { lock (tags) tags.Clear(); }

        public static void AddTag(string tag) { lock (tags) if (!tags.Contains(tag)) tags.Add(tag); }

        // Stand-in only: the hub sends a push to this device; false when the app has not started the hub with a listener.
        public static bool Deliver(string title, string body)
        {
            var l = listener;
            var app = application;
            if (l == null || app == null) return false;
            Phone.Run(() => l.OnPushNotificationReceived(app, new Message(title, body)));
            return true;
        }

        class Message : INotificationMessage
        {
            public Message(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }
    }
}
