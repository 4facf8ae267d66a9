/*
 * Declares an interface with two parameterless void members, Logout and SuscribeNotifications.
 */
namespace JaldeTix.Interfaces
{
    public interface INotificationsService
    {
        void Logout();
        void SuscribeNotifications();
    }
}
