/*
 * Loads promotions for the current user's type into the inherited Promotions collection and opens
 * a product detail page when a promotion is tapped. GetAllDataAsync empties the list and shows a
 * loading overlay, then asks the Jaldetix service for promotions. It replaces the collection only
 * on a non-empty result and then clears the settings flag requesting a reload. Exceptions in
 * either path go to App Center crash reporting instead of propagating.
 */
using Acr.UserDialogs;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using JaldeTix.Models;
using JaldeTix.Models.Enums;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SettingsManager = JaldeTix.Helpers.Settings;

namespace JaldeTix.ViewModels
{
    public class PromotionsViewModel : Infrastructure.ViewModels.PromotionsViewModel
    {
        private IJaldetixService jaldetixService;

        public PromotionsViewModel()
        {
            jaldetixService = DependencyService.Get<IJaldetixService>();

            TappedPromotionCommand = new Command(TappedPromotionCommandExecute);
        }

        private void TappedPromotionCommandExecute(object parameter)
        {
            try
            {
                if (parameter == null)
                {
                    return;
                }

                // A null or non-ProductItem parameter is ignored without navigating.
                if (!(parameter is ProductItem))
                {
                    return;
                }

                // The push is started without awaiting, so the catch sees only exceptions raised
                // while starting it.
                Application.Current.MainPage.Navigation.PushAsync(new ProductDetailsView(parameter as ProductItem));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public async Task GetAllDataAsync()
        {
            // The list is emptied first, so a null or empty result leaves no promotions shown and
            // leaves the reload flag unchanged.
            Promotions?.Clear();

            await Task.Delay(300);

            try
            {
                using (UserDialogs.Instance.Loading("Cargando...", null, null, true, MaskType.Black))
                {
                    // Without a signed-in user, promotions are requested for the Mostrador type.
                    var userType = TypeOfUser.Mostrador;

                    if (SettingsManager.CurrentUser != null)
                    {
                        userType = SettingsManager.CurrentUser.UserType;
                    }

                    var products = await jaldetixService.GetPromotionsByUserTypeAsync(userType);

                    if (products != null && products.Any())
                    {
                        Promotions = new System.Collections.ObjectModel.ObservableCollection<ProductItem>(products);
                        SettingsManager.IsNeedsReloadPromotions = false;
                    }
                }
            }
            catch (System.Exception Ex)
            {
                Crashes.TrackError(Ex);
            }
        }
    }
}
