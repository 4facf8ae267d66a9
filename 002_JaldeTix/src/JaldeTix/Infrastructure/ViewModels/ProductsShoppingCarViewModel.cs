/*
 * Holds shopping-cart state: the cart products, impulse products and a partial total kept as a
 * string. It also holds commands for removing an item, reacting to a value change, removing an
 * item by a zero value, continuing to order completion and opening the order history. Only derived
 * classes assign the commands.
 */
using System.Collections.ObjectModel;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Models;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public class ProductsShoppingCarViewModel : BaseViewModel
    {
        ObservableCollection<MaxiProducto> _impulsoProducts;
        public ObservableCollection<MaxiProducto> ImpulsoProducts
        {
            get => _impulsoProducts;
            set => SetProperty(ref _impulsoProducts, value);
        }

        ObservableCollection<MaxiProducto> _shoppingCar;

        public ObservableCollection<MaxiProducto> ShoppingCar
        {
            get => _shoppingCar;
            set => SetProperty(ref _shoppingCar, value);
        }

        /// <summary>
        /// Stored as display text; no numeric total is kept alongside it in this class.
        /// </summary>
        string _totalPartial;
        public string TotalPartial
        {
            get => _totalPartial;
            set => SetProperty(ref _totalPartial, value);
        }

        public Command<MaxiProducto> RemoveMaxiProductCommand { get; protected set; }
        public Command CurrentValueChangedCommand { get; protected set; }

        public Command<object> RemoveItemByZeroValueCommand { get; protected set; }
        public Command ContinueCompleteOrderCommand { get; protected set; }
        public Command NavigateToOrdersHistoryCommand { get; protected set; }
    }
}
