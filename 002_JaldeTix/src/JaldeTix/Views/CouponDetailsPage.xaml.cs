/*
 * Shows one coupon: the constructor gives the coupon and its barcode image to the page's view
 * model, titles the page with the coupon's description, then starts the view model's data load.
 */
using JaldeTix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CouponDetailsPage : ContentPage
    {
        /// <summary>
        /// Yields null unless BindingContext is a CouponDetailsViewModel, so the constructor's
        /// assignments depend on InitializeComponent having set that context.
        /// </summary>
        CouponDetailsViewModel viewModel => BindingContext as CouponDetailsViewModel;

        public CouponDetailsPage(Models.Coupons.CouponModel coupon, ImageSource barcodeImageSource)
        {
            InitializeComponent();

            viewModel.CurrentCoupon = coupon;
            viewModel.BarcodeImageSource = barcodeImageSource;

            this.Title = coupon.Descripcion;

            // The call is not awaited, so the constructor may return before loading finishes.
            viewModel.LoadDataAsync();
        }
    }
}
