/*
 * Sets the barcode text for the selected coupon before the base class loads its data. Ordinary
 * coupons get the digit from BarcodeHelper appended to Consecutivo, and gift cards keep
 * Consecutivo unchanged.
 */
using System.Threading.Tasks;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.ViewModels;

namespace JaldeTix.ViewModels
{
    public class ZSCPResponse
    {
        [Newtonsoft.Json.JsonProperty("ZSCP_REGISTRO_PEDIDOSSet")]
        public Models.User.ZscpRegistroPedidosSet ZscpRegistroPedidosSet { get; set; }
    }

    public class CouponDetailsViewModel : Infrastructure.ViewModels.CouponDetailsViewModel
    {
        public CouponDetailsViewModel()
        {
        }

        public override Task LoadDataAsync()
        {
            if (CurrentCoupon != null)
            {
                // Gift cards are drawn as CODE_128 by CouponsViewModel, which has no appended
                // digit. Other coupons use EAN_13.
                if (!CurrentCoupon.IsGiftCard)
                {
                    BarcodeWithCheckDigit = string.Format("{0}{1}", CurrentCoupon.Consecutivo, BarcodeHelper.CalculateEan13CheckDigit(CurrentCoupon.Consecutivo));
                }
                else
                {
                    BarcodeWithCheckDigit = CurrentCoupon.Consecutivo;
                }
            }

            return base.LoadDataAsync();
        }
    }
}
