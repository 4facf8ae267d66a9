/*
 * Shows one image from a URL in a popup page and closes it by popping the popup off the main
 * page's navigation, reporting any failure to App Center instead of throwing.
 */
using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using FFImageLoading.Forms;

namespace JaldeTix.Popups  {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecialImagesPopup : PopupPage {
        public SpecialImagesPopup(string imageUrl) {
            InitializeComponent();
            image.Source = imageUrl;
        }

        /// <summary>
        /// Being async void, an uncaught exception here would escape to the caller's context, so
        /// errors are caught and reported.
        /// </summary>
        private async void closePopup(object sender, EventArgs e) {
            try {
                await Application.Current.MainPage.Navigation.PopPopupAsync();
            } catch (Exception error) {
                Crashes.TrackError(error);
            }
        }
    }
}
