/*
 * Xamarin.Forms page code-behind that builds its compiled XAML layout, then calls a
 * JaldeTix.Extensions method on itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JaldeTix.Extensions;

namespace JaldeTix.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductsPage : ContentPage
	{
		public ProductsPage()
		{
			InitializeComponent();

            // Called after InitializeComponent so the XAML-defined controls already exist; a
            // constructor cannot await it.
            this.LoadDataOneTimeAsync();
        }
	}
}
