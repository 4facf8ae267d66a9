/*
 * Loads the signed-in user's coupons and gift cards into one grouped collection, and opens a
 * details page with a barcode image for a tapped entry. LoadDataAsync and the refresh command both
 * run LoadCouponsAsync and then LoadGiftCardsAsync. The first replaces UserCoupons with a single
 * coupon group and the second swaps in a gift card group, so this order matters. Which services
 * are called depends on Settings.CurrentUser and its UserType. Errors are reported to App Center
 * and swallowed, leaving UserCoupons as it was when the failure happened.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Interfaces;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using JaldeTix.Models.Coupons;
using JaldeTix.Models.Enums;
using JaldeTix.Payloads;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class CouponsViewModel : Infrastructure.ViewModels.CouponsViewModel
    {
        readonly ICouponsService couponsService;
        readonly IDeviceService deviceService;
        readonly IGiftCardService giftCardService;

        /// <summary>
        /// LoadGiftCardsAsync finds the existing gift card group by comparing names with
        /// TARJETA_REGALO_TITLE, so that group's name must stay equal to it.
        /// </summary>
        const string TARJETA_REGALO_TITLE = "Tarjetas de regalo";
        const string COUPONS_TITLE = "Cupones";

        public CouponsViewModel()
        {
            couponsService = DependencyService.Get<ICouponsService>();
            deviceService = DependencyService.Resolve<IDeviceService>();
            giftCardService = DependencyService.Get<IGiftCardService>();

            RefreshDataCommand = new Command(RefreshDataCommandExecute);
            ShowCouponDetailsCommand = new Command<CouponModel>(ShowCouponDetailsCommandExecute);

            UserCoupons = new ObservableCollection<GenericGroupedItemGrouped<CouponModel>>();
        }

        /// <summary>
        /// A null coupon does nothing. If building the barcode fails, the details page still opens
        /// with a null barcode.
        /// </summary>
        void ShowCouponDetailsCommandExecute(CouponModel coupon)
        {
            try
            {
                if (coupon == null)
                {
                    return;
                }

                var barcode = GetBarcodeImageSourceFromCoupon(coupon);
                Application.Current.MainPage.Navigation.PushAsync(new CouponDetailsPage(coupon, barcode));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Returns null for a null coupon, an empty Consecutivo or any exception from the device
        /// service, so callers must accept a missing image.
        /// </summary>
        ImageSource GetBarcodeImageSourceFromCoupon(CouponModel coupon)
        {
            try
            {
                if (coupon != null && !string.IsNullOrEmpty(coupon.Consecutivo))
                {
                    var rotationDegrees = Device.RuntimePlatform == Device.iOS ? 90 : 0;
                    // Encodes Consecutivo as an 800 by 200 GS1 image, rotated 90 degrees on iOS
                    // only. Gift cards switch to CODE_128, matching CouponDetailsViewModel, which
                    // adds no check digit to them.
                    var barcodeFormat = ZXing.BarcodeFormat.EAN_13;
                    if (coupon.IsGiftCard)
                    {
                        barcodeFormat = ZXing.BarcodeFormat.CODE_128;
                    }
                    var barcodeByteArray = deviceService.GetBarCodeByteArrayAsync(coupon.Consecutivo ?? "", barcodeFormat, new ZXing.Common.EncodingOptions { Height = 200, Width = 800, GS1Format = true }, rotationDegrees);
                    // The factory creates a fresh MemoryStream over the same bytes each time the
                    // image source opens it, so the image can be read more than once.
                    return ImageSource.FromStream(() => new System.IO.MemoryStream(barcodeByteArray));
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Both loaders catch their own errors, so IsRefreshing is reset even when loading fails.
        /// Afterwards the total entry count is broadcast under the "CouponsUpdatePayload" message.
        /// </summary>
        async void RefreshDataCommandExecute(object obj)
        {
            IsRefreshing = true;
            await LoadCouponsAsync();
            await LoadGiftCardsAsync();
            IsRefreshing = false;

            if (UserCoupons != null)
            {
                // The count sums every group, so 3 coupons and 2 gift cards send 5.
                MessagingCenter.Send(new CouponsUpdatePayload(UserCoupons.Sum(a => a.Count)), "CouponsUpdatePayload");
            }
            else
            {
                MessagingCenter.Send(new CouponsUpdatePayload(0), "CouponsUpdatePayload");
            }
        }

        /// <summary>
        /// Uses the same order as the refresh path, under a loading dialog that closes when the
        /// using block ends. Unlike refresh, it sends no count message.
        /// </summary>
        public async override Task LoadDataAsync()
        {
            using (UserDialogs.Instance.Loading("Cargando cupones...", null))
            {
                await LoadCouponsAsync();
                await LoadGiftCardsAsync();
            }
        }

        /// <summary>
        /// Combines coupons for the id or segment from CouponsHelper with, for employee user types,
        /// coupons for the id returned by FillUserIdWithThirteenDigits.
        /// </summary>
        async Task LoadCouponsAsync()
        {
            try
            {
                var userIdOrSegment = CouponsHelper.GetUserIdOrSegmentForCoupons();
                var coupons = new System.Collections.Generic.List<CouponModel>();
                var generalCoupons = await couponsService.GetCouponsByIdClientAsync(userIdOrSegment);

                if (generalCoupons != null)
                {
                    coupons.AddRange(generalCoupons);
                }

                if (Settings.CurrentUser != null)
                {
                    if (Settings.CurrentUser.UserType == TypeOfUser.EmployeePreferential || Settings.CurrentUser.UserType == TypeOfUser.EmployeeRegular)
                    {

                        var employeeId = CouponsHelper.FillUserIdWithThirteenDigits(Settings.CurrentUser.Number);
                        if (!string.IsNullOrEmpty(employeeId))
                        {
                            var employeeCoupons = await couponsService.GetEmployeeSpecificCouponsAsync(employeeId);
                            if (employeeCoupons != null)
                            {
                                coupons.AddRange(employeeCoupons);
                            }
                        }
                    }
                }

                // The whole collection is replaced, which also drops any gift card group. With no
                // coupons it becomes empty rather than holding an empty group.
                if (coupons != null && coupons.Any())
                {
                    UserCoupons = new ObservableCollection<GenericGroupedItemGrouped<CouponModel>>
                        {
                            new GenericGroupedItemGrouped<CouponModel>(COUPONS_TITLE, coupons),
                        };
                }
                else
                {
                    UserCoupons = new ObservableCollection<GenericGroupedItemGrouped<CouponModel>>();
                }
            }
            catch (Flurl.Http.FlurlHttpException ex)
            {
                // The response body is read and discarded before the error is tracked.
                await ex.GetResponseStringAsync();
                Crashes.TrackError(ex);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Employees get cards by their id plus the general employee cards, and the latter are
        /// fetched even when the id is empty. Preferential and regular clients get cards by their
        /// id. Any other user type, or no user, gets none.
        /// </summary>
        async Task LoadGiftCardsAsync()
        {
            try
            {
                var giftcards = new System.Collections.Generic.List<CouponModel>();

                if (Settings.CurrentUser != null)
                {
                    if (Settings.CurrentUser.UserType == TypeOfUser.EmployeePreferential ||
                      Settings.CurrentUser.UserType == TypeOfUser.EmployeeRegular)
                    {
                        var employeeId = CouponsHelper.FillUserIdWithThirteenDigits(Settings.CurrentUser.Number);
                        if (!string.IsNullOrEmpty(employeeId))
                        {
                            var dadcardsEmplooye = await giftCardService.GetGiftCardsByEmployeeId(employeeId);
                            if (dadcardsEmplooye != null)
                            {
                                giftcards.AddRange(dadcardsEmplooye);
                            }
                        }

                        var cardForEmploeyes = await giftCardService.GetGiftCardsForEmployes();
                        if (cardForEmploeyes != null)
                        {
                            giftcards.AddRange(cardForEmploeyes);
                        }

                    }
                    else if (Settings.CurrentUser.UserType == TypeOfUser.ClientPreferential || Settings.CurrentUser.UserType == TypeOfUser.RegularClient)
                    {
                        var clientId = CouponsHelper.FillUserIdWithThirteenDigits(Settings.CurrentUser.Number);
                        if (!string.IsNullOrEmpty(clientId))
                        {
                            var dadcardsClient = await giftCardService.GetGiftCardsByClientId(clientId);
                            if (dadcardsClient != null)
                            {
                                giftcards.AddRange(dadcardsClient);
                            }
                        }

                    }
                }

                if (UserCoupons == null)
                {
                    UserCoupons = new ObservableCollection<GenericGroupedItemGrouped<CouponModel>>();
                }

                // Only the first group with the gift card title is removed. If a failed
                // LoadCouponsAsync left the old collection in place, the group is replaced rather
                // than duplicated.
                var giftcadsGroup = UserCoupons.Where(a => a.Name == TARJETA_REGALO_TITLE);
                if (giftcadsGroup != null && giftcadsGroup.Any())
                {
                    UserCoupons.Remove(giftcadsGroup.FirstOrDefault());
                }

                if (giftcards != null && giftcards.Any())
                {
                    // Flagging each card makes it use CODE_128 and skip the check digit when
                    // opened. With no cards, no group is added.
                    foreach (var item in giftcards)
                    {
                        item.IsGiftCard = true;
                    }

                    UserCoupons.Add(new GenericGroupedItemGrouped<CouponModel>(TARJETA_REGALO_TITLE, giftcards));
                }

            }
            catch (Flurl.Http.FlurlHttpException ex)
            {
                await ex.GetResponseStringAsync();
                Crashes.TrackError(ex);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
