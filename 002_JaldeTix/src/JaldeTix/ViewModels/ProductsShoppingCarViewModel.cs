/*
 * Keeps the cart view model in step with the cart saved in Settings.CurrentShoppingCar.
 * Construction loads the saved cart and can merge in one product. After that, every add, remove or
 * quantity change goes through UpdateTotal, which recomputes TotalPartial, writes the cart back to
 * Settings and refreshes the checkout command. Checkout is enabled only when shopping is enabled
 * and the saved cart is not empty. When run, it checks a weight range and the delivery hours
 * before opening CompleteOrderPage. LoadDataAsync separately fills ImpulsoProducts from
 * IJaldetixService.
 */
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Interfaces;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using TransformEntity = JaldeTix.Helpers.TransformEntityHelper;
using Infra = JaldeTix.Infrastructure.Models;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;

namespace JaldeTix.ViewModels
{
    public class ProductsShoppingCarViewModel : Infrastructure.ViewModels.ProductsShoppingCarViewModel
    {
        private readonly IJaldetixService jaldetixService;

        /// <summary>
        /// The saved cart is loaded before AddProductToCar so the new product merges into it. The
        /// commands are created afterwards, so ContinueCompleteOrderCommand is still null during
        /// these first UpdateTotal calls, and the null-conditional call there does nothing.
        /// </summary>
        public ProductsShoppingCarViewModel(MaxiProducto currentMaxiProduct = null, double? unitsToAdd = null) : base()
        {
            this.jaldetixService = DependencyService.Get<IJaldetixService>();
            this.LoadCurrentCar();
            if (currentMaxiProduct != null)
                this.AddProductToCar(currentMaxiProduct, unitsToAdd);
            this.RemoveMaxiProductCommand = new Command<MaxiProducto>(RemoveMaxiProductCommandExecute);
            this.CurrentValueChangedCommand = new Command(CurrentValueChangedCommandExecute);
            this.RemoveItemByZeroValueCommand = new Command<object>(RemoveItemByZeroValueCommandExecute);
            this.ContinueCompleteOrderCommand = new Command(ContinueCompleteOrderCommandExecute, ContinueCompleteOrderCommandCanExecute);
            this.NavigateToOrdersHistoryCommand = new Command(NavigateToOrdersHistoryCommandExecute);
        }

        private async void NavigateToOrdersHistoryCommandExecute(object obj)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new OrdersHistoryPage());
        }

        /// <summary>
        /// This reads Settings rather than ShoppingCar. UpdateTotal writes Settings before calling
        /// ChangeCanExecute, so both see the same cart.
        /// </summary>
        private bool ContinueCompleteOrderCommandCanExecute(object parameter)
        {
            if (!Settings.IsEnabledShopping)
                return false;

            return Settings.CurrentShoppingCar != null && Settings.CurrentShoppingCar.Any();
        }

        private async void ContinueCompleteOrderCommandExecute(object parameter)
        {
            double totalKgs = 0;
            // Both lists are null only when the saved cart is null. Items whose Unidad is neither
            // "kg" nor "pza" count toward no weight.
            var kgs = Settings.CurrentShoppingCar?.Where(a => a.Unidad.ToLower() == "kg").ToList();
            var packsUnits = Settings.CurrentShoppingCar?.Where(a => a.Unidad.ToLower() == "pza").ToList();            

            if (kgs == null && packsUnits == null)
                return;

            if (kgs != null)
                totalKgs = kgs.Sum(a => a.NumberOfUnities);

            if (packsUnits != null)
                totalKgs += packsUnits.Sum(a => a.NumberOfUnities) / 2;


            // Below 2 kg shows the minimum warning, and 30 kg or more shows the in-store warning.
            // Only totals from 2 up to but not including 30 reach the schedule check.
            if (totalKgs < 2)
            {
                var warningIcon = new FontImageSource { FontFamily = "FontAwesomeSolid", Glyph = "\uF071", Color = Color.FromHex("be1246") };
                var popup = new Popups.MessageDialogPopup("Advertencia", "La compra mínima es a partir de 2 kg.", warningIcon);
                // When the dialog disappears, the handler pops it off the popup stack with
                // animation.
                popup.Disappearing += async (s, k) => await Application.Current.MainPage.Navigation.PopPopupAsync(true);
                await Application.Current.MainPage.Navigation.PushPopupAsync(popup, true);
            }
            else if (totalKgs >= 30)
            {
                var warningIcon = new FontImageSource { FontFamily = "FontAwesomeSolid", Glyph = "\uF071", Color = Color.FromHex("be1246") };
                var popup = new Popups.MessageDialogPopup("Advertencia", "Pedidos mayores a 30 kg se realizan directamente en tienda.", warningIcon);
                popup.Disappearing += async (s, k) => await Application.Current.MainPage.Navigation.PopPopupAsync(true);
                await Application.Current.MainPage.Navigation.PushPopupAsync(popup, true);
            }
            else
            {
                var todayDate = DateTime.Now;
                var currentDateSchedule = new DateTime(todayDate.Year, todayDate.Month, todayDate.Day, 7, 0, 0);
                var endScheduleOrder = new DateTime(todayDate.Year, todayDate.Month, todayDate.Day, 13, 30, 0);
                var endSundayOrders = todayDate.DayOfWeek == DayOfWeek.Sunday;
                // Only TimeOfDay is compared, so orders are allowed from 7:00:00 through exactly
                // 13:30:00 local time on every day except Sunday. For example, 13:30:01 or 6:59
                // shows the schedule reminder.
                if (todayDate.TimeOfDay < currentDateSchedule.TimeOfDay || todayDate.TimeOfDay > endScheduleOrder.TimeOfDay || endSundayOrders)
                {
                    var icon = new FontImageSource { FontFamily = "FontAwesomeSolid", Size = 40, Glyph = "\uF017", Color = Color.FromHex("be1246") };
                    var popup = new Popups.MessageDialogPopup("Advertencia", "Te recordamos que nuestros horarios de Servicio a Domicilio son de lunes a sabado de 7:00am a 1:30pm. Con gusto mañana te atenderemos.", icon);
                    popup.Disappearing += async (s, k) => await Application.Current.MainPage.Navigation.PopPopupAsync(true);
                    await Application.Current.MainPage.Navigation.PushPopupAsync(popup, true);
                }
                else
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new CompleteOrderPage());
                }
            }
        }

        /// <summary>
        /// Ignores null and anything that is not a MaxiProducto. UpdateTotal persists the shortened
        /// cart.
        /// </summary>
        private void RemoveItemByZeroValueCommandExecute(object item)
        {
            if (item != null)
            {
                if (item is MaxiProducto)
                {
                    var maxiProduct = item as MaxiProducto;
                    this.ShoppingCar.Remove(maxiProduct);
                    this.UpdateTotal();
                }
            }
        }

        /// <summary>
        /// Runs on quantity changes; UpdateTotal recomputes the total and saves the new quantities.
        /// </summary>
        private void CurrentValueChangedCommandExecute(object obj)
        {
            this.UpdateTotal();
        }

        private void RemoveMaxiProductCommandExecute(MaxiProducto parameter)
        {
            this.ShoppingCar.Remove(parameter);
            Settings.CurrentShoppingCar = this.ShoppingCar.ToList();
            this.UpdateTotal();
        }

        /// <summary>
        /// ShoppingCar is made non-null first, because UpdateTotal sums over it. It is replaced
        /// with a copy of the saved cart only when that cart has items.
        /// </summary>
        private void LoadCurrentCar()
        {
            if (ShoppingCar == null)
                ShoppingCar = new System.Collections.ObjectModel.ObservableCollection<MaxiProducto>();

            var settingsCar = Settings.CurrentShoppingCar;
            if (settingsCar != null && settingsCar.Any())
                this.ShoppingCar = new System.Collections.ObjectModel.ObservableCollection<MaxiProducto>(settingsCar);

            UpdateTotal();
        }

        /// <summary>
        /// The passed instance's NumberOfUnities is always overwritten, even when it is merged into
        /// an existing entry instead of being added. For example, an existing entry at 1 kg plus a
        /// call with unitsToAdd null and Increment 0.5 gives 1.5 on the existing entry.
        /// </summary>
        private void AddProductToCar(MaxiProducto currentMaxiProduct, double? unitsToAdd = null)
        {
            if (unitsToAdd == null)
                currentMaxiProduct.NumberOfUnities = currentMaxiProduct.Increment;
            else
                currentMaxiProduct.NumberOfUnities = unitsToAdd.Value;

            if (ShoppingCar != null && ShoppingCar.Any())
            {
                // An entry is a duplicate when its Producto equals the new one's, and only the
                // first such entry is increased.
                var maxiProductExistent = this.ShoppingCar.Where(a => a.Producto == currentMaxiProduct.Producto)?.FirstOrDefault();

                if (maxiProductExistent != null)
                {
                    if (unitsToAdd == null)
                        maxiProductExistent.NumberOfUnities += currentMaxiProduct.Increment;
                    else
                        maxiProductExistent.NumberOfUnities += unitsToAdd.Value;
                }
                else
                    this.ShoppingCar.Add(currentMaxiProduct);
            }
            else
                this.ShoppingCar.Add(currentMaxiProduct);

            // UpdateTotal writes the cart to Settings again right after this line.
            Settings.CurrentShoppingCar = this.ShoppingCar.ToList();

            UpdateTotal();
        }

        private void UpdateTotal()
        {
            // Formats with the current culture's currency format. For example, a price of 120 at
            // 1.5 units plus 80 at 1 unit gives 260 shown as currency.
            TotalPartial = ShoppingCar.Sum(a => a.NumericPrice * a.NumberOfUnities).ToString("c");
            Settings.CurrentShoppingCar = this.ShoppingCar.ToList();
            ContinueCompleteOrderCommand?.ChangeCanExecute();
        }

        /// <summary>
        /// Each service item is converted with TransformEntity into an Infra.MaxiProducto. A null
        /// or empty response leaves the previous ImpulsoProducts unchanged, and any exception is
        /// reported to Crashes instead of being rethrown.
        /// </summary>
        public override async Task LoadDataAsync()
        {
            try
            {
                var productosImpulso = await this.jaldetixService.GetProductosImpulsoAsync();
                if (productosImpulso != null && productosImpulso.Any())
                {
                    var impulsoProducts = productosImpulso.Select(item => TransformEntity.TransformEntity<Infra.MaxiProducto>(item));
                    this.ImpulsoProducts = new System.Collections.ObjectModel.ObservableCollection<Infra.MaxiProducto>(impulsoProducts);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
