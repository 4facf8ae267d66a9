/*
 * Holds the user's notifications and the refresh state for a pull-to-refresh list, with a refresh
 * command only derived classes can assign. Nothing here turns IsRefreshing off, so the code
 * running the refresh has to clear it.
 */
using System.Collections.ObjectModel;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Interfaces;
using JaldeTix.Models.User;
using JaldeTix.Services.MaxiErp;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public class NotificationsViewModel : BaseViewModel
    {
        ObservableCollection<UserNotificationModel> _userNotifications;
        bool _isRefreshing;
        public ObservableCollection<UserNotificationModel> UserNotifications
        {
            get => _userNotifications;
            set => SetProperty(ref _userNotifications, value);
        }
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }
        public Command RefreshDataCommand { get; protected set; }
    }
}
