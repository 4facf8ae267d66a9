/*
 * Page that asks its bound view model to load coupon data once, on its first appearance, and skips
 * reloading on later appearances.
 */
using JaldeTix.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CouponsView : ContentPage
    {
        /// <summary>
        /// Null when the binding context is not a CouponsViewModel.
        /// </summary>
        CouponsViewModel viewModel => BindingContext as CouponsViewModel;

        bool firstTimeLoad = true;

        public CouponsView()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (firstTimeLoad)
            {
                await this.viewModel?.LoadDataAsync();
            }

            // Cleared only after the first load's await completes.
            this.firstTimeLoad = false;
        }
    }
}
