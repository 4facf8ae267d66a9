/*
 * Holds the coupon shown on a details screen together with a barcode image and the barcode text
 * with its check digit. Nothing here computes the image or the digit; both are assigned from
 * outside alongside CurrentCoupon.
 */
using JaldeTix.Models.Coupons;
using JaldeTix.Services.MaxiErp;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class CouponDetailsViewModel : BaseViewModel
    {
        CouponModel _currentCoupon;
        public CouponModel CurrentCoupon
        {
            get => _currentCoupon;
            set => SetProperty(ref _currentCoupon, value);
        }

        ImageSource _barcodeImageSource;
        public ImageSource BarcodeImageSource
        {
            get => _barcodeImageSource;
            set => SetProperty(ref _barcodeImageSource, value);
        }

        string _barcodeWithCheckDigit;
        public string BarcodeWithCheckDigit
        {
            get => _barcodeWithCheckDigit;
            set => SetProperty(ref _barcodeWithCheckDigit, value);
        }
    }
}
