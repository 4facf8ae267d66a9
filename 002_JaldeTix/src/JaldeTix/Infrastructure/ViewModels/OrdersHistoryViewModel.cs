/*
 * Holds order details for a history list, a refresh flag and a refresh command that derived
 * classes assign. The list stays null until loaded, and IsRefreshing changes only when outside
 * code sets it.
 */
using System.Collections.ObjectModel;
using JaldeTix.Models.Orders;
using JaldeTix.Services.MaxiErp;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class OrdersHistoryViewModel : BaseViewModel
    {
        ObservableCollection<PedidoDetalle> _pedidosDetalle;

        bool _isRefreshing;
        public Command RefreshCommand { get; protected set; }

        public ObservableCollection<PedidoDetalle> PedidosDetalle
        {
            get => _pedidosDetalle;
            set => SetProperty(ref _pedidosDetalle, value);
        }
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }
    }
}
