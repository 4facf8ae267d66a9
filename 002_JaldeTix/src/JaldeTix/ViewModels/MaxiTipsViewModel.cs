/*
 * Loads maxi tips from the service behind a loading dialog and opens a detail page for a chosen
 * tip. LoadDataAsync replaces the MaxiTips collection only when the service returns at least one
 * item.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using JaldeTix.Interfaces;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class MaxiTipsViewModel : Infrastructure.ViewModels.MaxiTipsViewModel
    {
        #region Services

        private readonly IMaxiTipsService maxiTipsService;

        #endregion

        #region Constructor

        public MaxiTipsViewModel()
        {
            maxiTipsService = DependencyService.Get<IMaxiTipsService>();

            SelectMaxiTipCommand = new Command<Models.MaxiTips.MaxiTip>(SelectMaxiTipCommandExecute);
        }

        #endregion

        #region Methods

        private async void SelectMaxiTipCommandExecute(Models.MaxiTips.MaxiTip maxiTip)
        {
            // A null parameter does nothing; otherwise the detail page is pushed onto the main
            // page's navigation stack.
            if (maxiTip != null)
                await Application.Current.MainPage.Navigation.PushAsync(new Views.MaxiTipsDetailsPage(maxiTip));
        }

        public override async Task LoadDataAsync()
        {
            using (var loading = UserDialogs.Instance.Loading("Cargando maxi tips"))
            {
                try
                {
                    var result = await maxiTipsService.GetAllMaxiTipsAsync();

                    // A null or empty result keeps the existing collection rather than clearing
                    // it; errors are reported to App Center Crashes and the dialog is still
                    // disposed.
                    if (result != null && result.Any())
                    {
                        MaxiTips = new System.Collections.ObjectModel.ObservableCollection<Models.MaxiTips.MaxiTip>(result);
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            }
        }

        #endregion
    }
}
