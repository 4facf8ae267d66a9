/*
 * Maps a notification type to the back end's audience code, then lists the notifications for that
 * audience and client from sap/notifications.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl.Http;
using JaldeTix.Interfaces;
using JaldeTix.Models.Enums;
using JaldeTix.Models.User;

namespace JaldeTix.Services
{
    public class UserNotificationsService : IUserNotificationsService
    {
        public Task<IEnumerable<UserNotificationModel>> GetUserNotificationsByIdClientAsync(string idClient, NotificationType notificationType)
        {
            var type = notificationType == NotificationType.Cliente ? "CLIENTE" : notificationType == NotificationType.Empleado ? "EMPLEADO"
                : notificationType == NotificationType.Todos ? "GENERAL" : "NOREGISTRADO";
            return SapApi.ListAsync<UserNotificationModel>(SapApi.Url("sap", "notifications").SetQueryParams(new { type, client = idClient }));
        }
    }
}
