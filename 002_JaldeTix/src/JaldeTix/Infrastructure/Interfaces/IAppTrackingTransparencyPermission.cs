/*
 * Checks the app tracking permission status, and requests it with the result passed to a callback.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JaldeTix.Infrastructure.Interfaces
{
    public interface IAppTrackingTransparencyPermission
    {
        Task<PermissionStatus> CheckStatusAsync();
        void RequestAsync(System.Action<PermissionStatus> completion);
    }
}
