/*
 * Loads the signed-in user's notifications by merging a list chosen by the user's type with the
 * general list, then ordering the result by Consecutivo, highest first. The first load and
 * pull-to-refresh run the same private loader. The first load wraps it in a loading dialog, while
 * refresh only toggles IsRefreshing. Service errors are sent to App Center and swallowed, so the
 * screen keeps whatever collection it already had.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Interfaces;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class NotificationsViewModel : Infrastructure.ViewModels.NotificationsViewModel
    {
        #region Services

        private readonly IUserNotificationsService userNotificationsService;

        #endregion

        #region Constructor

        public NotificationsViewModel()
        {
            userNotificationsService = DependencyService.Get<IUserNotificationsService>();

            RefreshDataCommand = new Command(RefreshDataCommandExecute);
        }

        #endregion

        #region Methods

        private async void RefreshDataCommandExecute(object obj)
        {
            // IsRefreshing is set before the load and cleared after it; because the loader catches
            // its own exceptions, the flag is cleared even when fetching fails.
            IsRefreshing = true;

            await LoadNotificationsAsync();

            IsRefreshing = false;
        }

        public override async Task LoadDataAsync()
        {
            // Disposing the dialog when the using block ends hides it once loading completes,
            // whether or not the fetch succeeded.
            using (var loading = UserDialogs.Instance.Loading("Cargando notificaciones"))
            {
                await LoadNotificationsAsync();
            }
        }

        private async Task LoadNotificationsAsync()
        {
            try
            {
                var allNotifications = new List<Models.User.UserNotificationModel>();

                // Stays None when no user is signed in or the user type matches no case below, and
                // the first request is still sent with None.
                var notificationType = Models.Enums.NotificationType.None;

                if (Settings.CurrentUser != null)
                {
                    switch (Settings.CurrentUser.UserType)
                    {
                        case Models.Enums.TypeOfUser.Cliente:
                        case Models.Enums.TypeOfUser.Adicional:
                            notificationType = Models.Enums.NotificationType.Cliente;
                            break;
                        case Models.Enums.TypeOfUser.Empleado:
                        case Models.Enums.TypeOfUser.AdicionalEmpleado:
                            notificationType = Models.Enums.NotificationType.Usuario;
                            break;
                    }
                }

                // CurrentUser may be null here, in which case a null number is passed to the
                // service.
                var userNotifications = await userNotificationsService.GetUserNotificationsByIdClientAsync(Settings.CurrentUser?.Number, notificationType);

                if (userNotifications != null && userNotifications.Any())
                {
                    allNotifications.AddRange(userNotifications);
                }

                // General notifications are requested for every user, independently of the
                // type-specific list above.
                var genericNotifications = await userNotificationsService.GetUserNotificationsByIdClientAsync(Settings.CurrentUser?.Number, Models.Enums.NotificationType.General);

                if (genericNotifications != null && genericNotifications.Any())
                {
                    allNotifications.AddRange(genericNotifications);
                }

                ///∫Ordenamos por consecutivo
                UserNotifications = new System.Collections.ObjectModel.ObservableCollection<Models.User.UserNotificationModel>(allNotifications.OrderByDescending(notification => notification.Consecutivo));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        #endregion
    }
}
