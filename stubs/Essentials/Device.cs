// Stand-in for Xamarin.Essentials (MainThread, Permissions, DeviceInfo, AppInfo, DeviceDisplay, FileSystem): the
// stand-in phone's main thread, its identity (an Android phone, 1080x2340 at density 2.75), the installed app's info (from its manifest) and its cache folder.
using System;
using System.IO;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => Phone.Main == null || Phone.Main.IsCurrent;

        public static void BeginInvokeOnMainThread(Action action) => Phone.Run(action);

        public static Task InvokeOnMainThreadAsync(Action action) => Phone.RunAsync(() => { action(); return Task.CompletedTask; });

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => Phone.RunAsync(funcTask);
    }

    /// <summary>
    /// Only three statuses exist in this stub, whereas the library's enum also has Disabled and
    /// Restricted.
    /// </summary>
    public enum PermissionStatus { Unknown, Denied, Granted }

    // The stand-in phone grants every permission the app asks for.
    public static class Permissions
    {
        public abstract class BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public class ContactsRead : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            Task.FromResult(PermissionStatus.Granted);
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? "";
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
    }

    /// <summary>
    /// These are fixed values whatever machine runs the program, unlike the library, which reads
    /// them from the device.
    /// </summary>
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static Version Version { get; } = new Version(11, 0);
        public static string Model => "Pixel 5";
        public static string Manufacturer => "Google";
    }

    // The installed app's label, versionName, versionCode and package: the Android stand-in's launcher sets them from the app's manifest.
    public static class AppInfo
    {
        public static string Name { get; internal set; }
        public static string VersionString { get; internal set; }
        public static string BuildString { get; internal set; }
        public static string PackageName { get; internal set; }
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// The screen is fixed here and has no orientation, rotation or refresh rate, unlike the
        /// library, which reports the device's current display.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, 2.75);
    }

    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Phone.DataFolder, "cache")).FullName;
    }
}
