/*
 * Launcher activity shown in the splash theme that starts MainActivity at once; NoHistory keeps it
 * off the back stack, so pressing Back from MainActivity does not return to the splash.
 */
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;

namespace JaldeTix.Droid
{
    [Activity(Theme = "@style/SplashTheme", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RunOnUiThread(() =>
            {
                Intent opIntent = new Intent(Android.App.Application.Context, typeof(MainActivity));
                StartActivity(opIntent);
            });
        }
    }
}
