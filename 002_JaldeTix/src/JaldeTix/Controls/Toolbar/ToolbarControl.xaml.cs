/*
 * Renders a toolbar whose cart and coupon badges and notifications icon are driven by
 * MessagingCenter messages, and whose taps push pages onto the main page's navigation stack. The
 * constructor subscribes to three payload messages, then seeds only the cart badge from the stored
 * shopping cart. Each message handler reports exceptions to App Center Crashes instead of letting
 * them escape.
 */
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Payloads;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Controls.Toolbar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolbarControl : ContentView
    {
        public ToolbarControl()
        {
            InitializeComponent();
            // The payload type is the sender type, so a handler runs only when a message with this
            // name is sent with a matching payload as sender.
            MessagingCenter.Subscribe<CouponsUpdatePayload>(this, "CouponsUpdatePayload", CouponsUpdateChanged);
            MessagingCenter.Subscribe<CartUpdatePayload>(this, "CartUpdatePayload", CartUpdateChanged);

            MessagingCenter.Subscribe<NotificationsUpdatePayload>(this, "NotificationsUpdatePayload", NotificationsUpdatePayloadChanged);

            // Seeds the cart badge without waiting for a message; a stored cart of 3 items shows
            // "3", while a null cart is treated as 0 and hides the badge. The coupon badge is not
            // seeded here and keeps its XAML state until the first coupon message.
            if (Settings.CurrentShoppingCar != null)
                CartUpdateChanged(new CartUpdatePayload(Settings.CurrentShoppingCar.Count()));
            else
                CartUpdateChanged(new CartUpdatePayload(0));
        }

        private void NotificationsUpdatePayloadChanged(NotificationsUpdatePayload obj)
        {
            try
            {
                // The payload's contents are not read; visibility follows only the login flag at
                // the moment the message arrives.
                if (Settings.IsLogginIn)
                {
                    notificationsContainer.IsVisible = true;
                }
                else
                {
                    notificationsContainer.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void CartUpdateChanged(CartUpdatePayload parameter)
        {
            try
            {
                if (parameter != null)
                {
                    // Zero or negative counts hide the badge; a count of 2 sets the text to "2"
                    // before showing it.
                    if (parameter.CurrentCartCount <= 0)
                    {
                        cartCountContainer.IsVisible = false;
                    }
                    else
                    {
                        cartCount.Text = parameter.CurrentCartCount.ToString();
                        cartCountContainer.IsVisible = true;
                    }
                }
                else
                {
                    cartCountContainer.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void CouponsUpdateChanged(CouponsUpdatePayload parameter)
        {
            try
            {
                if (parameter != null)
                {
                    // Same rule as the cart badge: a count of 5 shows "5", and 0 or less hides it.
                    if (parameter.CurrentCouponsCount <= 0)
                    {
                        couponsCountContainer.IsVisible = false;
                    }
                    else
                    {
                        couponsCount.Text = parameter.CurrentCouponsCount.ToString();
                        couponsCountContainer.IsVisible = true;
                    }
                }
                else
                {
                    couponsCountContainer.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async void coupons_clicked(object sender, EventArgs e)
        {
            var currentMainPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();

            // Compares the exact type of the top page so a second CouponsView is not pushed over
            // itself; an empty stack gives null, which differs from CouponsView, so the page is
            // pushed.
            if (currentMainPage?.GetType() != typeof(CouponsView))
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new CouponsView());
        }

        private async void settings_clicked(object sender, EventArgs e)
        {
            var currentMainPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();

            if (currentMainPage?.GetType() != typeof(SettingsView))
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new SettingsView());
        }

        private async void open_shopping_car_clicked(object sender, EventArgs e)
        {
            // Unlike the coupons and settings taps, this push does not check the top page, so
            // repeated taps stack one cart page each.
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ProductsShoppingCarPage(null, null));
        }

        private async void notifications_clicked(object sender, EventArgs e)
        {
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new NotificationsView());
        }
    }
}
