/*
 * Boots the Android host for a Xamarin.Forms app. A single portrait activity sets up dialogs,
 * Xamarin.Essentials, Forms, images, barcodes and popups. It then loads the shared App, colors the
 * status bar, stores the Android Application in a static holder, and subscribes to notifications
 * through a service resolved from DependencyService. Back presses go to the popup library first,
 * and permission results go to Xamarin.Essentials before the base handler.
 */
using System;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Forms.Platform;
using FFImageLoading.Config;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Rg.Plugins.Popup;
using Java.Lang;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms.Android;
using static Android.Provider.Telephony;
using Xamarin.Forms.Platform.Android;
using System.Net.Http;
using JaldeTix.Interfaces;

namespace JaldeTix.Droid
{
    /// <summary>
    /// Listing these configuration changes makes Android keep the activity alive on rotation,
    /// resize or UI mode change instead of recreating it, so the loaded Forms app is not rebuilt.
    /// </summary>
    [Activity(Label = "JaldeTix", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize))]
    public class MainActivity : FormsAppCompatActivity
    {
        internal static readonly string CHANNEL_ID = "my_notification_channel";
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            
            // The tab bar and toolbar layouts must be assigned before base.OnCreate, which uses
            // them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);
            // Forms flags only take effect when set before Forms.Init, which runs a few lines
            // later.
            Forms.SetFlags("SwipeView_Experimental");
            Forms.SetFlags("CollectionView_Experimental");
            Forms.SetFlags("AppTheme_Experimental");
            UserDialogs.Init(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.Forms.FormsMaterial.Init(this, savedInstanceState);

            CachedImageRenderer.Init(true); //Initializing FFImageLoading for Android
            ZXingBarcodeImageViewRenderer.Init();

            Popup.Init(this);

            // Image downloads go through this client, because it is passed to FFImageLoading's
            // configuration.
            var handler = new HttpClientHandler();
            handler.ClientCertificateOptions = ClientCertificateOption.Manual;

            System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient(handler);
            ImageService.Instance.Initialize(new Configuration() { HttpClient = httpClient });

            AppCenter.Start("YOUR_APPCENTER_APP_SECRET",
                  typeof(Analytics), typeof(Crashes));

            // Updates the Google Play Services security provider synchronously before any network
            // use by the app.
            Android.Gms.Security.ProviderInstaller.InstallIfNeeded(this);

            // Runs only after every renderer and library above is initialized, because the shared
            // App may use them at once.
            LoadApplication(new App());

            SetStatusBarStyle();

            // Setting up the current application instance so that
            // it can be accessed form
            // the application libary, while not coding platform dependent.
            CurrentApplication.Current = this.Application;

            //Inicia notificaciones
            INotificationsService notifications = DependencyService.Resolve<INotificationsService>();
            // Needs a registered INotificationsService implementation.
            notifications.SuscribeNotifications();
        }

        public override void OnBackPressed()
        {
            // Closes the top popup if one is open; otherwise calls the normal back handling passed
            // in.
            Popup.SendBackPressed(base.OnBackPressed);
        }

        private void SetStatusBarStyle()
        {
            try
            {
                // The lambda runs later on the main thread, so this try only covers queuing it,
                // not the color change itself.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Older versions keep the status bar color from the theme.
                        if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M) // >= Android 6.0
                        {
                            // Set the status bar color
                            var activity = Xamarin.Essentials.Platform.CurrentActivity;
                            var window = activity.Window;
                            window.SetStatusBarColor(Android.Graphics.Color.Rgb(65, 64, 66));
                        }
                    });
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
        }   


        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Xamarin.Essentials needs the results to complete permission requests it started.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    /// <summary>
    /// Static class to cache the current application.
    /// </summary>
    public static class CurrentApplication
    {
        /// <summary>
        /// Set only in OnCreate, so it stays null until the activity has been created.
        /// </summary>
        public static Android.App.Application Current
        {
            get;
            set;
        }
    }
}
