/*
 * Backs the settings screen: the constructor resolves the notifications service, wires five
 * commands and copies the login flag into HasActiveSession. Three commands push static pages. One
 * opens the platform mail composer with device details appended. Logout ends the session, clears
 * cached cart and guest data, and pops back to the previous page.
 */
using Acr.UserDialogs;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class SettingsViewModel : Infrastructure.ViewModels.SettingsViewModel
    {
        private INotificationsService notificationsService;

        public SettingsViewModel()
        {
            notificationsService = DependencyService.Get<INotificationsService>();

            TermsConditionsCommand = new Command(TermsConditionsCommandExecute);
            PrivacyPolicyCommand = new Command(PrivacyPolicyCommandExecute);
            FAQsCommand = new Command(FAQsCommandExecute);
            SendCommentCommand = new Command(SendCommentCommandExecute);
            LogoutCommand = new Command(LogoutCommandExecute);
            // Read once here; the logout command sets it to false itself.
            HasActiveSession = Settings.IsLogginIn;
        }

        private async void LogoutCommandExecute(object parameter)
        {
            using (UserDialogs.Instance.Loading("Cerrando sesión", null, null, true, MaskType.Black))
            {
                await Task.Delay(500);

                // The notification and login sessions end before local state is reset. The cart
                // and guest data are cleared, and products are marked for reload.
                notificationsService.Logout();
                loginService.LogOut();

                Settings.CurrentShoppingCar = null;
                Settings.IsNeedsReloadProducts = true;

                HasActiveSession = false;

                Settings.GuestsAdditionals = null;

                UserDialogs.Instance.Toast("Hasta pronto", TimeSpan.FromMilliseconds(1000));

                // The one-second toast runs while this page is popped, returning to the page that
                // pushed settings.
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        private async void SendCommentCommandExecute(object parameter)
        {
            try
            {
                // Builds two lines for the mail body: app name, version and build on the first,
                // and manufacturer, model, platform and OS version on the second.
                var deviceMessage = string.Format("{0} - Version {1} - Build {2}", AppInfo.Name, AppInfo.VersionString, AppInfo.BuildString)
                                    + "\n" + $"{DeviceInfo.Manufacturer} {DeviceInfo.Model} {DeviceInfo.Platform} {DeviceInfo.Version}";

                // Blank lines separate the user's text from the device details. If composing
                // fails, e.g. when the device has no mail support, the exception is tracked and
                // not shown.
                await Email.ComposeAsync(new EmailMessage
                {
                    To = { "atencion.clientes@tienda.example" },
                    Subject = "Comentarios App Demo",
                    Body = "Mi experiencia usando la aplicación es..."
                                            + "\n\n\n\n\n\n"
                                            + deviceMessage
                });
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        private async void FAQsCommandExecute(object parameter)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new FAQsView());
        }

        private async void PrivacyPolicyCommandExecute(object parameter)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new PrivacyPolicyView());
        }

        private async void TermsConditionsCommandExecute(object parameter)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new TermsConditionsView());
        }
    }
}
