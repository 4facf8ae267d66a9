/*
 * Loads the signed-in user's order history into PedidosDetalle, either under a loading dialog on
 * first load or through the refresh command, which toggles IsRefreshing instead. Both paths share
 * one loader that skips the request when there is no user number and reports exceptions to App
 * Center without rethrowing.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using JaldeTix.Models.Orders;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class OrdersHistoryViewModel : Infrastructure.ViewModels.OrdersHistoryViewModel
    {
        #region Services

        readonly IOrdersService ordersService;

        #endregion

        #region Constructor

        public OrdersHistoryViewModel()
        {
            ordersService = DependencyService.Get<IOrdersService>();

            PedidosDetalle = new System.Collections.ObjectModel.ObservableCollection<JaldeTix.Models.Orders.PedidoDetalle>();

            RefreshCommand = new Command(RefreshCommandExecute);
        }

        #endregion

        #region Methods

        private async void RefreshCommandExecute(object parameter)
        {
            // The flag is always cleared afterwards because LoadOrdersHistoryAsync never lets an
            // exception escape.
            IsRefreshing = true;

            await LoadOrdersHistoryAsync();

            IsRefreshing = false;
        }

        private async Task LoadOrdersHistoryAsync()
        {
            try
            {
                // No request is made unless a signed-in user with a non-empty number exists.
                if (!string.IsNullOrEmpty(Settings.CurrentUser?.Number))
                {
                    var result = await ordersService.GetOrdersHistoryByUserNumberAsync(Settings.CurrentUser?.Number);

                    // A null or empty result leaves the previous PedidosDetalle untouched, so a
                    // refresh that returns nothing keeps showing the earlier orders.
                    if (result != null && result.Any())
                    {
                        PedidosDetalle = new System.Collections.ObjectModel.ObservableCollection<PedidoDetalle>(result);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public override async Task LoadDataAsync()
        {
            // The dialog is hidden when the using block disposes it, after the loader has finished
            // or failed.
            using (var loading = UserDialogs.Instance.Loading("Cargando..."))
            {
                await LoadOrdersHistoryAsync();
            }
        }

        #endregion
    }
}
