/*
 * Page that, each time it appears, reloads promotion data through its bound view model, but only
 * when a settings flag asks for it.
 */
using JaldeTix.Helpers;
using JaldeTix.ViewModels;

using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace JaldeTix.Views
{
	public partial class PromotionsView
    {
        public PromotionsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Re-cast on every read, so it follows BindingContext changes and gives null for any other
        /// context type.
        /// </summary>
        private PromotionsViewModel viewModel => BindingContext as PromotionsViewModel;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // This method only reads the flag and never resets it.
            if (Settings.IsNeedsReloadPromotions)
            {
                await viewModel.GetAllDataAsync();
            }
        }
    }
}
