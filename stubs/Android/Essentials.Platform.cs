// Stand-in for Xamarin.Essentials.Platform (Android part of Essentials): the current activity, taken from the activity stack.
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity => ActivityLauncher.Current;

        public static void Init(Activity activity, Bundle bundle) { }

        // No permission request is ever put to Android here, so no answer is waiting for this.
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}
