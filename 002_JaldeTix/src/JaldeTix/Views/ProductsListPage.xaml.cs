/*
 * Builds a page listing products of the given type: loads its XAML layout, recolors the navigation
 * bar, binds a view model and starts data loading.
 */
using JaldeTix.Models.Enums;
using JaldeTix.ViewModels;
using Xamarin.Forms;

namespace JaldeTix.Views
{
    public partial class ProductsListPage
    {
        public ProductsListPage(ProductType productType)
        {
            InitializeComponent();
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex("414042");
            this.BindingContext = new ProductsListViewModel(productType);
            Extensions.ContentPageExtension.LoadDataOneTimeAsync(this);
        }
    }
}
