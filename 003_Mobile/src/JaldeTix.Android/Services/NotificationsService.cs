/*
 * Manages this device's Azure Notification Hub tags, which decide which pushes it receives.
 * SuscribeNotifications sets the listener, starts the hub and rebuilds the tags from the user
 * saved in Settings, while Logout swaps them for the guest set. Both end by adding the tag for all
 * clients and a tag for this device's Android ID. Any exception is reported to App Center and not
 * rethrown.
 */
using JaldeTix.Interfaces;
using JaldeTix.Models.Enums;
using Microsoft.AppCenter.Crashes;
using System;
using WindowsAzure.Messaging.NotificationHubs;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(JaldeTix.Droid.Services.NotificationsService))]

namespace JaldeTix.Droid.Services
{
    public class NotificationsService : INotificationsService
    {
        public void Logout()
        {
            try
            {
                // Tags are cleared first so no tag from the signed-in user remains; unlike
                // SuscribeNotifications, this also adds the "Android" tag.
                NotificationHub.ClearTags();
                NotificationHub.AddTag("ClienteINVITADOS");
                NotificationHub.AddTag("Android");
                string id = Android.Provider.Settings.Secure.GetString(CurrentApplication.Current.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
                NotificationHub.AddTag("ClienteTODOS");
                NotificationHub.AddTag($"Android-{id}");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public void SuscribeNotifications()
        {
            try
            {
                NotificationHub.SetListener(new AzureListener());
                NotificationHub.Start(CurrentApplication.Current, Constants.NotificationHubName, Constants.ListenConnectionString);
                NotificationHub.ClearTags();

                if (Helpers.Settings.IsLogginIn && Helpers.Settings.CurrentUser != null)
                {
                    var user = Helpers.Settings.CurrentUser;

                    string tagClient = string.Empty;

                    // Normal and NotSignedout users get a per-client tag, so Number "1234" gives
                    // "Cliente1234", and they get none when Number is empty. Anonymous users get
                    // the guest tag, and Employee and Driver users get the employee tag. Any other
                    // type gets no type tag.
                    switch (user.UserType)
                    {
                        case TypeOfUser.NotSignedout:
                        case TypeOfUser.Normal:
                            var numberClient = user.Number;
                            if (!string.IsNullOrEmpty(numberClient))
                            {
                                tagClient = $"Cliente{numberClient}";
                                NotificationHub.AddTag(tagClient);
                            }
                            break;

                        case TypeOfUser.Anonymous:
                            NotificationHub.AddTag("ClienteINVITADOS");
                            break;

                        case TypeOfUser.Employee:
                        case TypeOfUser.Driver:
                            NotificationHub.AddTag("ClienteEMPLEADOS");
                            break;
                    }
                }
                else
                {
                    NotificationHub.AddTag("ClienteINVITADOS");
                }

                // The Android ID gives a tag unique to this device: "Android-" followed by that
                // ID.
                string id = Android.Provider.Settings.Secure.GetString(CurrentApplication.Current.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
                NotificationHub.AddTag("ClienteTODOS");
                NotificationHub.AddTag($"Android-{id}");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
