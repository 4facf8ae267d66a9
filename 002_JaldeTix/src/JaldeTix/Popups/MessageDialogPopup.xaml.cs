/*
 * Builds a popup page whose title, message, icon and accept-button text all come from the
 * constructor. closePopup pops the topmost popup from the main page's navigation and reports any
 * exception to App Center Crashes, so no exception escapes the async void handler.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageDialogPopup : PopupPage
    {
        /// <summary>
        /// InitializeComponent must run before the named controls are assigned. If the caller
        /// leaves out acceptButton, the button reads "Aceptar".
        /// </summary>
        public MessageDialogPopup(string title, string message, ImageSource iconImageSource, string acceptButton = "Aceptar")
        {
            // INIT the component
            InitializeComponent();

            // set titulo y mensaje
            this.title.Text = title;
            this.message.Text = message;
            this.iconImage.Source = iconImageSource;

            this.accept.Text = acceptButton;
        }

        async void closePopup(object sender, EventArgs e)
        {
            try
            {
                    await Application.Current.MainPage.Navigation.PopPopupAsync(true);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
