using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JaldeTix.Helpers
{
    public static class PermissionsHelper
    {
        /// <summary>
        /// On iOS 14 and later the status returned is the first non-Unknown value seen while the
        /// request runs; elsewhere the request is awaited directly.
        /// </summary>
        public static async Task<PermissionStatus> RequestAsyncFixed<TPermission> () where TPermission : Permissions.BasePermission, new()
        {
            if (Device.RuntimePlatform == Device.iOS) {
                if (DeviceInfo.Version.Major >= 14) // iOS 14+
                {
                    // request iOS 14+ permission asynchronously (fire and forget)
                    Permissions.RequestAsync<TPermission> ();

                    // poll for permission status indefinitely until we get something that changes the status value
                    PermissionStatus status;
                    while ((status = await Permissions.CheckStatusAsync<TPermission> ()) == PermissionStatus.Unknown) {
                        await Task.Delay (50);
                    }
                    return status;
                }
            }

            // not iOS 14 bug - use default XF permission request (await for answer)
            return await Permissions.RequestAsync<TPermission> ();
        }

        public async static Task<bool> OpenAppSettingsAsync ()
        {
            // Always false without launching anything on platforms other than iOS.
            return Device.RuntimePlatform == Device.iOS &&
                await Launcher.TryOpenAsync ("app-settings:" + AppInfo.PackageName);
        }
    }
}
