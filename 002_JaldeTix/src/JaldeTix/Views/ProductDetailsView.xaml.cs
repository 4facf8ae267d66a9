/*
 * Shows one product's details by passing the item given to the page on to its view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaldeTix.ViewModels;
using JaldeTix.Models;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailsView : ContentPage
    {
        /// <summary>
        /// Re-read from BindingContext on each access, so it is null unless the context is a
        /// ProductDetailsViewModel.
        /// </summary>
        ProductDetailsViewModel viewModel => BindingContext as ProductDetailsViewModel;

        public ProductDetailsView (ProductItem currentPromotion)
		{
			InitializeComponent ();

            // If no such view model is bound, the passed item is ignored.
            if (viewModel != null)
                viewModel.SetPromotionItem(currentPromotion);
		}
	}
}
