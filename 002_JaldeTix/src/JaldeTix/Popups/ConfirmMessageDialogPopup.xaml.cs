/*
 * Shows a modal confirmation popup with a title, message, icon and two buttons, and reports the
 * user's choice to subscribers. Each button handler records its option, raises
 * OnConfirmDialogSelected and then closes the popup. OnDisappearing raises the event with
 * PopupOption.None only if no button set an option first.
 */
using System;
using JaldeTix;
using JaldeTix.Popups;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConfirmMessageDialogPopup : PopupPage
	{
        /// <summary>
        /// Subscribers receive the chosen PopupOption through ConfirmDialogEventArgs.
        /// </summary>
        public EventHandler<ConfirmDialogEventArgs> OnConfirmDialogSelected;
        private PopupOption currentOption;

        public ConfirmMessageDialogPopup(string title, string message, ImageSource iconImageSource, string acceptButton = "Aceptar", string cancelButton = "Cancelar")
        {
            InitializeComponent();

            this.title.Text = title;
            this.message.Text = message;
            this.iconImage.Source = iconImageSource;
            this.accept.Text = acceptButton;
            this.cancel.Text = cancelButton;
        }

        /// <summary>
        /// The cast to ImageSource sends the call to the other constructor; without it, overload
        /// resolution would pick this constructor again and recurse.
        /// </summary>
        public ConfirmMessageDialogPopup(string message, string additionalInformation, FontImageSource imageSource, string positiveAnswer, string negativeAnwser)
            : this(message, additionalInformation, (ImageSource)imageSource, positiveAnswer, negativeAnwser) { }

        private async void acceptClicked(object sender, EventArgs e)
        {
            try
            {
                // Set before popping, because popping runs OnDisappearing, which reads
                // currentOption to avoid a second event.
                currentOption = PopupOption.Accept;
                OnConfirmDialogSelected?.Invoke(this, new ConfirmDialogEventArgs(currentOption));
                await Application.Current.MainPage.Navigation.PopPopupAsync();
            }
            catch (Exception exception)
            {
                //Log crash exception
                Crashes.TrackError(exception);
            }
        }

        private async void cancelClicked(object sender, EventArgs e)
        {
            try
            {
                currentOption = PopupOption.Cancel;
                OnConfirmDialogSelected?.Invoke(this, new ConfirmDialogEventArgs(currentOption));
                // Errors from subscribers or from closing are logged to crash reporting and not
                // rethrown.
                await Application.Current.MainPage.Navigation.PopPopupAsync();
            }
            catch (Exception exception)
            {
                //Log crash exception
                Crashes.TrackError(exception);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Covers the popup closing without a button press.
            if (currentOption == PopupOption.None)
            {
                OnConfirmDialogSelected?.Invoke(this, new ConfirmDialogEventArgs(currentOption));
            }
        }
    }
}
