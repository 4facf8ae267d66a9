/*
 * Xamarin.Forms page that builds its cart view model from an optional product and unit count,
 * removes toolbar items when Settings.IsLogginIn is false, and reloads the view model's data each
 * time it appears.
 */
using JaldeTix.Infrastructure.Models;
using JaldeTix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaldeTix.Helpers;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsShoppingCarPage : ContentPage
    {
		public ProductsShoppingCarPage(MaxiProducto _currentProduct = null, double? unitsToAdd = null)
		{
			InitializeComponent();

            BindingContext = new ProductsShoppingCarViewModel(_currentProduct, unitsToAdd);

            if (!Settings.IsLogginIn)
                ToolbarItems.Clear();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// OnAppearing runs on every display, not only the first, so the data is reloaded
			// whenever the page is shown.
			await (BindingContext as ProductsShoppingCarViewModel)?.LoadDataAsync();
		}
	}
}
