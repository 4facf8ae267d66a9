/*
 * Builds a page from XAML, then starts loading its data once its controls exist.
 */
using JaldeTix.Extensions;
using Xamarin.Forms;

namespace JaldeTix.Views
{
    public partial class CompleteOrderPage : ContentPage
    {

        public CompleteOrderPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the load sees created controls; the constructor
            // doesn't await it.
            this.LoadDataOneTimeAsync();
        }
    }
}
