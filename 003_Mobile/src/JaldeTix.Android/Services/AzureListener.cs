/*
 * Receives pushes from the Azure Notification Hub and shows each message twice: as an in-app alert
 * on the main thread, and as a system notification that opens MainActivity when tapped.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Java.Lang;
using WindowsAzure.Messaging.NotificationHubs;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace JaldeTix.Droid
{
    public class AzureListener : Java.Lang.Object, INotificationListener
    {
        public void OnPushNotificationReceived(Context context, INotificationMessage message)
        {
            // DisplayAlert must run on the UI thread; BeginInvokeOnMainThread only queues it, so
            // the system notification below is built without waiting for the alert.
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(message.Title, message.Body, "Ok");
            });

            var random = new System.Random();
            var intent = new Intent(context, typeof(MainActivity));
            // With ClearTop, if MainActivity is already in the task, the activities above it are
            // closed when the notification is tapped.
            intent.AddFlags(ActivityFlags.ClearTop);
            var pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.Immutable);
            var notificationBuilder = new AndroidX.Core.App.NotificationCompat.Builder(context, MainActivity.CHANNEL_ID)
                .SetContentTitle(message.Title)
                .SetSmallIcon(Resource.Mipmap.xamagonLogo)                
                .SetContentText(message.Body)
                .SetAutoCancel(true)
                .SetColor(Resource.Color.colorPrimary)
                .SetShowWhen(false)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(context);
            // Each call uses a random id, so a new notification is usually added beside earlier
            // ones instead of replacing one that has the same id.
            notificationManager.Notify(random.Next(), notificationBuilder.Build());
        }


    }
}
