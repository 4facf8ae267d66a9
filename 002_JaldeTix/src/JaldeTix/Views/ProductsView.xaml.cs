/*
 * Code-behind for a compiled-XAML page that builds its components and reads its binding context as
 * a products view model.
 */
using JaldeTix.ViewModels;
using JaldeTix.Views.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsView : ContentPage
    {
        public ProductsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Yields null when BindingContext is unset or another type, because "as" is used instead
        /// of a cast.
        /// </summary>
        ProductsViewModel viewModel => BindingContext as ProductsViewModel;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
