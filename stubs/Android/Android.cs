// Stand-in for Xamarin.Android (Mono.Android), AndroidX, Java.Lang and GMS: activities started as Android starts them, the window, settings, notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace Java.Lang
{
    public class Object { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        // The ids of the app's own resources are already final here (no library resources to renumber).
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { M = 23, R = 30 }

    public class Build
    {
        public class VERSION
        {
            // The stand-in phone runs Android 11.
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000 }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Phone = new ContentResolver();
    }

    public class Context : Java.Lang.Object
    {
        public ContentResolver ContentResolver => ContentResolver.Phone;

        /// <summary>
        /// In this stub the new activity is built and its OnCreate runs before StartActivity
        /// returns; Android queues the start and runs OnCreate later on the main thread.
        /// </summary>
        public virtual void StartActivity(Intent intent) => Android.App.ActivityLauncher.Start(intent, this as Android.App.Activity);
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type) { Component = type; }

        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
        internal static readonly Application Instance = new Application();

        public static Context Context => Instance;
    }

    public class Activity : Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public Application Application => Application.Instance;
        public Intent Intent { get; internal set; }
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        internal void Create() => OnCreate(null);

        public void RunOnUiThread(Action action) => Phone.Run(action);

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }

        /// <summary>
        /// Here the activity leaves the stack at once with no further lifecycle calls; Android
        /// finishes it later, calling OnPause, OnStop and OnDestroy.
        /// </summary>
        public void Finish()
        {
            IsFinishing = true;
            ActivityLauncher.Remove(this);
        }
    }

    // Stand-in only: plays the Android launcher and the activity back stack.
    public static class ActivityLauncher
    {
        static readonly List<Activity> stack = new List<Activity>();

        // The activity on top (the one the user sees); null when the app is closed.
        public static Activity Current { get { lock (stack) return stack.LastOrDefault(); } }

        public static IReadOnlyList<Activity> Stack { get { lock (stack) return stack.ToList(); } }

        // Starts the [Activity(MainLauncher = true)] activity of the app's assembly as the launcher does (on the phone's main thread).
        public static Activity Launch(Assembly app)
        {
            // Installed from the app's manifest (embedded in its assembly): AppInfo reads the package, version and label.
            var manifest = System.Xml.Linq.XDocument.Load(app.GetManifestResourceStream("AndroidManifest.xml")).Root;
            System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";
            Xamarin.Essentials.AppInfo.PackageName = (string)manifest.Attribute("package");
            Xamarin.Essentials.AppInfo.VersionString = (string)manifest.Attribute(android + "versionName");
            Xamarin.Essentials.AppInfo.BuildString = (string)manifest.Attribute(android + "versionCode");
            Xamarin.Essentials.AppInfo.Name = (string)manifest.Element("application").Attribute(android + "label");
            var type = app.GetTypes().Single(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Activity started = null;
            var main = Phone.Main;
            if (main == null || main.IsCurrent) started = Start(new Intent(Application.Context, type), null);
            else main.Send(_ => started = Start(new Intent(Application.Context, type), null), null);
            return started;
        }

        internal static Activity Start(Intent intent, Activity from)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component, true);
            activity.Intent = intent;
            lock (stack)
            {
                if ((intent.Flags & ActivityFlags.ClearTop) != 0)
                {
                    var i = stack.FindIndex(a => a.GetType() == intent.Component);
                    // The matched activity and all above it are only dropped here, not finished,
                    // so their IsFinishing stays false; Android finishes them.
                    if (i >= 0) stack.RemoveRange(i, stack.Count - i);
                }
                stack.Add(activity);
            }
            if (from != null && from.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) from.Finish();
            activity.Create();
            return activity;
        }

        internal static void Remove(Activity activity) { lock (stack) stack.Remove(activity); }
    }

    public enum PendingIntentFlags { Immutable = 0x4000000 }

    public class PendingIntent : Java.Lang.Object
    {
        public Intent Intent { get; private set; }

        /// <summary>
        /// requestCode and flags are ignored in this stub, so each call gives a new PendingIntent;
        /// Android may return an existing matching one.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        static readonly NotificationManager phone = new NotificationManager();

        public static NotificationManager FromContext(Context context) => phone;

        /// <summary>
        /// The id is ignored in this stub; on Android a later Notify with the same id replaces the
        /// shown notification.
        /// </summary>
        public void Notify(int id, Notification notification) => Phone.Hand($"notification {notification.Title} | {notification.Text}");
    }
}

namespace Android.Views
{
    public enum OverScrollMode { Never = 2 }

    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) { Context = context; }

        public Android.Content.Context Context { get; }
        public OverScrollMode OverScrollMode { get; set; }
        public Android.Graphics.Drawables.Drawable Background { get; private set; }

        public void SetBackground(Android.Graphics.Drawables.Drawable background) => Background = background;
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        // -1: no override, the window follows the phone's brightness.
        public float ScreenBrightness { get; set; } = -1f;

        public void CopyFrom(WindowManagerLayoutParams other) => ScreenBrightness = other.ScreenBrightness;
    }

    public class Window : Java.Lang.Object
    {
        WindowManagerLayoutParams attributes = new WindowManagerLayoutParams();

        public Android.Graphics.Color StatusBarColor { get; private set; }

        public WindowManagerLayoutParams Attributes
        {
            get => attributes;
            set
            {
                attributes = value;
                // In this stub a window brightness of 0 or more becomes the value
                // Settings.System.GetInt reports, and a negative one keeps the old value; on
                // Android a window override leaves the system setting unchanged.
                if (value.ScreenBrightness >= 0) StandIn.Phone.Brightness = value.ScreenBrightness;
            }
        }

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View
    {
        public EditText(Android.Content.Context context) : base(context) { }
    }
}

namespace Android.Provider
{
    using Android.Content;

    public static class Settings
    {
        public static class System
        {
            public const string ScreenBrightness = "screen_brightness";

            /// <summary>
            /// Brightness 0.5 gives Math.Round(127.5) = 128; other names throw ArgumentException
            /// here, where Android throws Settings.SettingNotFoundException.
            /// </summary>
            public static int GetInt(ContentResolver resolver, string name) => name == ScreenBrightness
                ? (int)global::System.Math.Round(Phone.Brightness * 255)
                : throw new global::System.ArgumentException("setting not found: " + name);
        }

        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? "5a3c9e1f7b2d4860" : null;
        }
    }

    public static class Telephony { }
}

namespace Android.Gms.Security
{
    public static class ProviderInstaller
    {
        // The phone's TLS provider is .NET's own; nothing to update.
        public static void InstallIfNeeded(Android.Content.Context context) { }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}

namespace AndroidX.Core.App
{
    using Android.App;
    using Android.Content;

    public class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetColor(int color) => this;
            public Builder SetShowWhen(bool showWhen) => this;
            public Notification Build() => notification;
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat { }
}

namespace AndroidX.Core.View
{
    public static class ViewCompat { }
}
