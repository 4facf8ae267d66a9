/*
 * Shows a popup where the user picks a zone from the catalog list and types a zip code, both kept
 * in Settings. On appearing it restores the saved zone and zip code. Saving stores both values,
 * closes the popup, then checks the zip code under a loading indicator. The check sets the two
 * shopping flags and pushes a message popup with the result. Each handler reports exceptions to
 * Crashes instead of letting them escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeTix.Helpers;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace JaldeTix.Popups
{
    public partial class ZoneSelectorPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Loaded once per popup instance, so catalog changes show up only in a newly created
        /// popup.
        /// </summary>
        readonly List<string> zonesList = CatalogsHelper.GetZoneList();

        public ZoneSelectorPopup()
        {
            InitializeComponent();
            list.ItemsSource = zonesList;
        }

        async void closePopup(object sender, EventArgs e)
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopPopupAsync();
            }
            catch (Exception erro)
            {
                Crashes.TrackError(erro);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!string.IsNullOrEmpty(Settings.CurrentZone))
            {
                // If the saved zone is no longer in the list, currentZone is null and IndexOf
                // gives -1.
                var currentZone = zonesList.Where(a => a == Settings.CurrentZone).FirstOrDefault();
                list.SelectedIndex = zonesList.IndexOf(currentZone);
            }

            zipCode.Text = Settings.CurrentZipCode;
        }

        async void saveClicked(object sender, EventArgs e)
        {
            try
            {
                // Becomes null when no zone is selected.
                Settings.CurrentZone = list.SelectedItem?.ToString();
                Settings.CurrentZipCode = zipCode.Text;
                // This popup is closed before validation, so the result dialog opens over the page
                // beneath it.
                await Application.Current.MainPage.Navigation.PopPopupAsync();
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Validando..."))
                {
                    await ValidateZipCode();
                }
            }
            catch (Exception erro)
            {
                Crashes.TrackError(erro);
            }
        }

        async System.Threading.Tasks.Task ValidateZipCode()
        {
            try
            {
                // Both flags are cleared first, so a missing or empty zip list, a non-matching zip
                // or an exception all leave shopping disabled.
                Settings.IsEnabledShopping = false;
                Settings.IsAvailableShoppingCart = false;
                var popupTitle = "Lo sentimos";
                var popupContent = "El código postal que ingresaste aún no tiene cobertura para el servicio a domicilio, nos estamos esforzando por incluir cada día mas cobertura para nuestros clientes.";
                var popupIcon = new FontImageSource { FontFamily = "FontAwesomeSolid", Glyph = "\uE376", Color = Color.FromHex("be1246") };
                if (CatalogsHelper.ValidZipCodes != null && CatalogsHelper.ValidZipCodes.Any())
                {
                    // Exact string comparison, so a zip code with extra spaces does not match.
                    if (CatalogsHelper.ValidZipCodes.FirstOrDefault(a => a.Cp == Settings.CurrentZipCode) != null)
                    {
                        Settings.IsAvailableShoppingCart = true;
                        Settings.IsEnabledShopping = true;
                        popupContent = "Tu código postal tiene cobertura para el servicio a domicilio, úsalo cuando quieras.";
                        popupTitle = "Código postal valido";
                        popupIcon.Glyph = "\uF058";
                    }
                }
                await System.Threading.Tasks.Task.Delay(500);
                var popup = new Popups.MessageDialogPopup(popupTitle, popupContent, popupIcon, "Aceptar");
                await Application.Current.MainPage.Navigation.PushPopupAsync(popup);
            }
            catch (Exception erro)
            {
                Crashes.TrackError(erro);
            }
        }
    }
}
