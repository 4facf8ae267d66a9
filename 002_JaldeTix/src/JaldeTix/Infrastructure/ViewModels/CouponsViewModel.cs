/*
 * Holds a user's coupons grouped for a grouped list, the refresh flag a pull-to-refresh list binds
 * to, and a refresh command and a details command. Only derived classes can assign the commands.
 */
using System.Collections.ObjectModel;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Interfaces;
using JaldeTix.Models.Coupons;
using JaldeTix.Services.MaxiErp;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public class CouponsViewModel : BaseViewModel
    {
        ObservableCollection<GenericGroupedItemGrouped<CouponModel>> _userCoupons;
        bool _isRefreshing;

        /// <summary>
        /// Empty constructor: the coupon groups and both commands stay null until something sets
        /// them.
        /// </summary>
        public CouponsViewModel()
        {
        }

        public Command RefreshDataCommand { get; protected set; }
        public Command<CouponModel> ShowCouponDetailsCommand { get; protected set; }

        public ObservableCollection<GenericGroupedItemGrouped<CouponModel>> UserCoupons
        {
            get => _userCoupons;
            set => SetProperty(ref _userCoupons, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

    }
}
