/*
 * Shows a purchase confirmation popup with an order number, plus handlers to close it and dial a
 * fixed phone number; both handlers report exceptions to App Center instead of letting them
 * escape.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseSuccessPopup 
    {
        public PurchaseSuccessPopup(string numeroPedido)
        {
            InitializeComponent();
            // The order number string becomes the label's binding context, so the label's bindings
            // resolve against that string.
            labelNumber.BindingContext = numeroPedido; 
        }

        private async void closePopup(object sender, EventArgs e)
        {
            try
            {

                // Pops the topmost popup from the main page's navigation stack.
                await Application.Current.MainPage.Navigation.PopPopupAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void callPhoneTapped(object sender, EventArgs e)
        {
            try
            {
                PhoneDialer.Open("5555-010101");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }

}
