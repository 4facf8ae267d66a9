/*
 * Holds state for a product list screen: the main and impulse product lists, title and header
 * text, a refresh flag and three commands. It also derives item and carousel sizes from the
 * device's screen width in device-independent units, which is the pixel width divided by the
 * density, and caches each size after the first read. IsAvailableShopping reads a setting on every
 * get.
 */
using System.Collections.ObjectModel;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Infrastructure.Services.MaxiErp;
using JaldeTix.Services.MaxiErp;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class ProductsListViewModel : BaseViewModel
    {
        ObservableCollection<MaxiProducto> _productos;
        public ObservableCollection<MaxiProducto> MaxiProductos
        {
            get => _productos;
            set => SetProperty(ref _productos, value);
        }

        ObservableCollection<MaxiProducto> _productosImpulso;
        public ObservableCollection<MaxiProducto> ProductosImpulso
        {
            get => _productosImpulso;
            set => SetProperty(ref _productosImpulso, value);
        }

        string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        string _headerName;
        public string HeaderName
        {
            get => _headerName;
            set => SetProperty(ref _headerName, value);
        }

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        double _completeItemWidth;
        public double CompleteItemWidth
        {
            get
            {
                // Zero doubles as "not computed yet". Once the value is nonzero it is kept, so
                // later reads, even after a rotation, return the first result; a width that works
                // out to exactly 0 is recomputed on every read.
                if (_completeItemWidth == 0)
                {
                    var mainDisplayInfo = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
                    var width = mainDisplayInfo.Width / mainDisplayInfo.Density;
                    // Half the screen width minus 15. For example, 1080 px at density 3 gives 360
                    // units, so 360 / 2 - 15 = 165.
                    _completeItemWidth = width / 2 - 15;
                }
                return _completeItemWidth;
            }
        }

        double _completeItemHeight;
        public double CompleteItemHeight
        {
            get
            {
                if (_completeItemHeight == 0)
                {
                    var mainDisplayInfo = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
                    var width = mainDisplayInfo.Width / mainDisplayInfo.Density;
                    // Half the width plus 5, scaled by 1.2. A 360-unit screen gives (180 + 5) *
                    // 1.2 = 222.
                    _completeItemHeight = (width / 2 + 5) * 1.2;
                }
                return _completeItemHeight;
            }
        }

        double _carouselHeight;
        public double CarouselHeight
        {
            get
            {
                if (_carouselHeight == 0)
                {
                    var mainDisplayInfo = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
                    var width = mainDisplayInfo.Width / mainDisplayInfo.Density;
                    _carouselHeight = (width / 2 + 5) * 1.2;
                    // Same as an item's height plus 20, so a 360-unit screen gives 242.
                    _carouselHeight += 20;
                }
                return _carouselHeight;
            }
        }

        public Command<MaxiProducto> AddProductToCarCommand { get; protected set; }
        public Command<MaxiProducto> OpenProductDetailsCommand { get; protected set; }
        public Command RefreshCommand { get; protected set; }

        /// <summary>
        /// Read from Settings on every get and never cached, unlike the sizes above.
        /// </summary>
        public bool IsAvailableShopping => Settings.IsAvailableShoppingCart;
    }
}
