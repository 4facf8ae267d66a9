/*
 * Keeps a card page in step with login status: on each login change it swaps the bottom section
 * between logged-in and anonymous content and reloads the view model's data, which is also
 * reloaded whenever the page appears. A tap toggles an expanded barcode panel. Expanding scales
 * the panel in, calls the device service's brightness method and renders the current barcode
 * image. Collapsing, which also runs when the page disappears, reverses those steps. The panel's
 * Scale value is the shared state that decides which way a tap goes. The order button shows a
 * confirmation popup and opens an external URI when the user accepts.
 */
using JaldeTix.Controls.CardBotomContentView;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Interfaces;
using JaldeTix.Interfaces;
using JaldeTix.Models;
using JaldeTix.Models.Enums;
using JaldeTix.Payloads;
using JaldeTix.Popups;
using JaldeTix.ViewModels;
using Microsoft.AppCenter.Crashes;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Common;

namespace JaldeTix.Views
{
    public partial class CardView : ContentPage
    {
        private readonly ILoginService loginService;
        /// <summary>
        /// Evaluated on every access; it is null whenever BindingContext is not a CardViewModel.
        /// </summary>
        CardViewModel viewModel => BindingContext as CardViewModel;

        public CardView()
        {
            InitializeComponent();
            loginService = DependencyService.Get<ILoginService>();
            // Subscribing in the constructor makes the bottom section follow every later login
            // change for the page's lifetime.
            loginService.OnLoginChanged += LoginService_OnLoginChanged;
        }

        void LoginService_OnLoginChanged(object sender, JaldeTix.Interfaces.LoginChangedEventArgs e)
        {
            viewModel.IsVisibleBottomCardSection = true;
            // Statuses other than Logged and NoLogged keep the current bottom content but still
            // show the section and reload data.
            if (e.CurrentLoginStatus == LoginStatus.Logged)
            {
                bottomContent.Content = new CardBottomContentLoggedUserView();
                
            }
            else if (e.CurrentLoginStatus == LoginStatus.NoLogged)
            {
                bottomContent.Content = new CardBotomContentWithoutUserView();
                
            }
            // Tells subscribers of Constants.HideBarCode to hide the expand button whenever the
            // login status changes.
            MessagingCenter.Send(new HideExpandButtonPayload(), Constants.HideBarCode);
            viewModel?.LoadDataAsync();
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await viewModel.LoadDataAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            HideExpandedCard();
        }


        async void HideExpandedCard()
        {
            Xamarin.Forms.DependencyService.Resolve<IDeviceService>().MaxBrightnessScreenAsync(true);
            // Scaling to 0 leaves Scale at 0, which is what expandAnimationTapped reads to treat
            // the next tap as an expand.
            await barMainContainer.ScaleTo(0, 200, Easing.SpringIn);
            barMainContainer.IsVisible = false;
            Console.WriteLine("RESTORE");
        }

        public void ExpandCard()
        {
            // Null sender and args are fine because the handler uses neither.
            expandAnimationTapped(null, null);
        }
        async void expandAnimationTapped(object sender, EventArgs e)
        {
            // A Scale of exactly 0 means collapsed. Any other value collapses the panel and
            // returns before the barcode step.
            if (barMainContainer.Scale == 0)
            {
                barMainContainer.IsVisible = true;
                barMainContainer.ScaleTo(1, 200, Easing.SpringOut);
                Xamarin.Forms.DependencyService.Resolve<IDeviceService>().MaxBrightnessScreenAsync(false);
                Console.WriteLine("MAX");
            }
            else
            {
                HideExpandedCard();
                return;
            }
            try
            {
                
                // The barcode image is built only the first time or when
                // Settings.IsNeedReloadCards is set. The flag is not cleared here.
                if (expandedBarCode.Source == null || Settings.IsNeedReloadCards)
                {
                    await MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        // A null barcode number becomes an empty string. The image is requested at
                        // 800 wide by 200 high.
                        var data = Xamarin.Forms.DependencyService.Resolve<IDeviceService>().GetBarCodeByteArrayAsync(Settings.CurrentBarCodeNumber ?? "", Settings.CurrentBarCodeType, new EncodingOptions() { Height = 200, Width = 800 }, 90);
                        if (data != null)
                        {
                            // The factory wraps the same byte array in a new MemoryStream each
                            // time the image source is opened.
                            expandedBarCode.Source = ImageSource.FromStream(() => new MemoryStream(data));
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                // Errors are reported to App Center and swallowed, so the async void handler does
                // not bring down the app.
                Crashes.TrackError(ex);
            }
        }

        async void makeOrderClicked(object sender, EventArgs e)
        {

            try
            {
                
                try
                {
                    
                    FontImageSource fontImageSource = new FontImageSource { FontFamily = "FontAwesomeBrands", Glyph = "\uF232", Color = Color.FromHex("4fce5d") };
                    ConfirmMessageDialogPopup dialog = new ConfirmMessageDialogPopup(
                       message: "¿Quieres continuar?",
                       additionalInformation: "Pregunte por las ciudades con cobertura de servicio a domicilio",
                       imageSource: fontImageSource,
                       positiveAnswer: "Si",
                       negativeAnwser: "No"
                       );
                    // Only an Accept answer opens the URI from AppSettings.WhastAppPhoneUri. Any
                    // other answer just closes the dialog.
                    dialog.OnConfirmDialogSelected += async (s, k) =>
                    {
                        var whatsAppUri = AppSettings.WhastAppPhoneUri;
                        if (k.OptionAnwser == PopupOption.Accept)
                        {
                            await Xamarin.Essentials.Launcher.OpenAsync(whatsAppUri);
                        }
                    };

                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Application.Current.MainPage.Navigation, dialog, true);

                }
                catch (Exception ex)
                {
                    // Rethrows with only the message, and the outer catch reports it.
                    throw new Exception(ex.Message);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

        }
    }
}
