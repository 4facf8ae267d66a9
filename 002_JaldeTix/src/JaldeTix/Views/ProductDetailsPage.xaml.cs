/*
 * Displays a product bound as the page's data context and, on the add button, opens a cart page
 * with that product and its chosen unit count.
 */
using FFImageLoading.Forms;
using JaldeTix.Infrastructure.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailsPage : ContentPage
    {
        public ProductDetailsPage(MaxiProducto product)
        {
            InitializeComponent();
            BindingContext = product;
            // Resets the count to one each time the page opens, overwriting any value the caller's
            // product object held.
            product.NumberOfUnities = 1;
        }

        private MaxiProducto producto => BindingContext as MaxiProducto;

        private async void addCartButton_Clicked(object sender, System.EventArgs e)
        {
            if (producto.NumberOfUnities > 0)
                await Application.Current.MainPage.Navigation.PushAsync(
                    new ProductsShoppingCarPage(producto, producto.NumberOfUnities));
        }
    }
}
