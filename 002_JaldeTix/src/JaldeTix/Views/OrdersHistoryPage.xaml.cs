/*
 * Xamarin.Forms page whose constructor builds its compiled XAML layout, then starts a data load
 * through an extension method.
 */
using JaldeTix.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersHistoryPage : ContentPage
    {
        public OrdersHistoryPage()
        {
            InitializeComponent();
            // Called without await, since a constructor cannot await, and placed after
            // InitializeComponent builds the layout.
            this.LoadDataOneTimeAsync();
        }
    }
}
