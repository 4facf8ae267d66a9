/*
 * Contract for fetching a client's notifications for one notification type, asynchronously, as a
 * sequence of notification models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Models.Enums;
using JaldeTix.Models.User;

namespace JaldeTix.Interfaces
{
    public interface IUserNotificationsService
    {
        Task<IEnumerable<UserNotificationModel>> GetUserNotificationsByIdClientAsync(string idClient, NotificationType notificationType);
    }
}
